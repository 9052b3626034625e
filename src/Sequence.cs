/*
 * Plays its child synapses in order. Send gathers them, starts at the first and fires any that are
 * due at once. If any remain, it hooks a relay into the root's tick list, so each tick advances
 * the timer and fires more. Terminate runs once the list is used up and kills that relay, so ticks
 * stop.
 */
using System;
using System.Collections.Generic;

using DeepThought;

public class Sequence : Synapse
{
    public Sequence(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        
    }
    List<Neuron> _synapses;
    int _currentSynapse;
    Neuron _timer;
    bool _active;
    Relay _relay;

    public override void Send()
    {
        // Populate all _synapses
        _synapses = new List<Neuron>();
        // Each child that has children contributes its first child of type synapse; children
        // without one add nothing.
        foreach (Neuron sequenceNode in this)
        {
            if (sequenceNode.numChildren > 0)
            {
                foreach (Neuron child in sequenceNode)
                {
                    if (child.getType() == "synapse")
                    {
                        _synapses.Add(child);
                        break; // Only one synapse per sequencenode
                    }
                }
            }
        }

        // Set state
        _currentSynapse = -1;
        _timer = null;
        _active = true;
        _relay = null;

        // Set to first synapse
        MoveNext();
        Tick();

        // Set Timer
        if (_active)
        {
            Neuron tickList = Facades<DeepThoughtRoot>.Instance.GetTickRelayList();
            _relay = string.Format("{0}_relay", getName()).CreateNode(Relay.RELAY_STRING, tickList, string.Empty) as Relay;
            _relay.SetTarget(this);
        }
    }

    // Rules: Do not Tick the same frame as actions (send), but
    // do tick the same frame as changing to new synapse.

    private void MoveNext()
    {
        _currentSynapse++;
        // Moving past the last synapse terminates the sequence. With no synapses, the first call
        // moves to index 0, which equals the count of 0, so the sequence terminates and no relay
        // is made.
        if (_synapses == null || _currentSynapse == _synapses.Count)
        {
            Terminate();
            return;
        }
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        if (messageItem.getName() == TICK_STRING)
        {
            // The elapsed value is stored in a timer child of this node before Tick runs.
            setValue("timer", Timer + UnityEngine.Time.deltaTime);
            _timer = getChild("timer");
            Tick();
        }
    }

    private void Tick()
    {
        if (_active == false)
            return;

        Synapse current = _synapses[_currentSynapse] as Synapse;
        float currentTime = current.Time;

        // Several synapses can fire in one call, each once the timer has reached its time; the
        // _active check ends the loop once MoveNext has terminated the sequence, before it indexes
        // past the list.
        while (Timer >= currentTime && _active == true)
        {
            current.Send();
            MoveNext();
            if (_active == true)
            {
                current = _synapses[_currentSynapse] as Synapse;
                currentTime = current.Time;
            }
        }
    }

    public float Timer { get { return _timer == null ? 0.0f : _timer.Number; } }

    public override void Terminate()
    {
        _active = false;
        if (_relay != null)
        {
            _relay.kill();
            _relay = null;
        }
    }
}
