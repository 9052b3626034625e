/*
 * Forwards messages to the node named by its target child and removes itself once that target has
 * died. Messages it receives go through the limit filter first, while direct callers of Send
 * bypass it.
 */
using System;

using DeepThought;

public class Relay : NeuronEx
{
    public const string RELAY_STRING = "relay";

    Neuron _limit = null;

    public Relay(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        _limit = tryGetChild("limit");
    }

    public void Send(Neuron messageItem)
    {
        Neuron reference = Reference;
        if (reference != null)
        {
            if (reference.getAlive() == false)
            {
                kill();
                return;
            }
            else
            {
                reference.message(messageItem);
            }
        }
    }

    /// <summary>
    /// The limit child is a comma-separated allow list: with "tick,send", tick passes and log is
    /// dropped, and a missing or empty limit lets everything through. It is read once, in the
    /// constructor.
    /// </summary>
    private bool IgnoreMessage(string message)
    {
        if (_limit == null)
            return false;
        string limitText = _limit.Text;
        if (limitText == null || limitText == string.Empty)
            return false;
        string[] messages = limitText.Split(',');
        foreach (string filteredMessage in messages)
        {
            if (filteredMessage == message)
                return false;
        }
        return true;
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        if (IgnoreMessage(messageItem.getName()))
            return;

        Send(messageItem);
    }

    public void SetTarget(Neuron target)
    {
        setValue(TARGET_STRING, target);
    }
}
