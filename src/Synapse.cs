/*
 * A single step that, on a send message or a Send call, messages its target with itself as the
 * message; other messages are ignored. Its delay comes from a time child, 0 if absent, and
 * Terminate is an overridable hook.
 */
using DeepThought;

public class Synapse : NeuronEx
{
    public Synapse(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {

    }

    public virtual void Send()
    {
        Neuron reference = Reference;
        if (reference != null)
        {
            reference.message(this);
        }
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        if (messageItem.getName() == "send")
        {
            Send();
        }
    }

    public float Time
    {
        get
        {
            Neuron timeNeuron = tryGetChild("time");
            if (timeNeuron == null)
                return 0.0f;

            return timeNeuron.Number;
        }
    }

    public virtual void Terminate()
    {
    }
}
