/*
 * Base node adding parameter inheritance, change forwarding and common messages. The constructor
 * copies named values from the parent, or from a referenced node, and then kills named children on
 * a source node. Observers added with AddChangeRef receive matching change paths, prefixed with
 * this node's name. On initialise, a node with a relay child hooks itself into one of the root's
 * relay lists, which is how it gets per-frame messages. Everything not handled here goes to the
 * base class.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

/// <summary>
/// Neuron for setting Custom Properties, which are just a bit like setValue but can
/// have any value made to order.
/// 
/// Supported CustomValue / messages are:
/// 
/// Number
/// - setNumber
/// </summary>
public class NeuronEx : Neuron
{
    /// <summary>
    /// Two pairs match only when both the path filter and the node reference are equal.
    /// </summary>
    protected struct ChangeNotifyPair
    {
        internal string change;
        internal Neuron toNotify;

        internal ChangeNotifyPair(string change_,Neuron toNotify_)
        {
            change = change_;
            toNotify = toNotify_;
        }

        internal bool Matches(string change_, Neuron toNotify_)
        {
            return change_ == change && toNotify_ == toNotify;
        }
    }

    protected List<ChangeNotifyPair> _registeredOnChangeList;

    public NeuronEx(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        // Inheritance runs before removal, so when both use the same source, a name listed in both
        // is copied first and then killed there.
        InheritParameters(tryGetChild("inherit"));

        RemoveParentParameters(tryGetChild("remove"));
    }

    /// <summary>
    /// The inherit child holds a comma-separated list of names. For example, "speed,size" copies
    /// the text of the source's speed and size children into this node's values. Names are not
    /// trimmed, and names missing on the source are skipped. The source is the parent unless an
    /// inheritPath child gives a reference.
    /// </summary>
    private void InheritParameters(Neuron parameters)
    {
        if (parameters == null)
            return;

        Neuron parent;
        Neuron inheritPath = tryGetChild("inheritPath");
        if (inheritPath == null)
        {
            parent = getParent();
        }
        else
        {
            parent = inheritPath.NeuronRef;
        }

        string[] toCopyNames = parameters.Text.Split(',');
        foreach (string copyName in toCopyNames)
        {
            Neuron parentParam = parent.tryGetChild(copyName);
            if (parentParam != null)
            {
                // you can do this because value is an extended neuron
                setValue(copyName, parentParam.Text);
            }
        }
    }

    private void RemoveParentParameters(Neuron parameters)
    {
        if (parameters == null)
            return;

        Neuron parent;
        Neuron removePath = tryGetChild("removePath");
        if (removePath == null)
        {
            parent = getParent();
        }
        else
        {
            parent = removePath.NeuronRef;
        }

        string[] toRemoveNames = parameters.Text.Split(',');
        foreach (string removeName in toRemoveNames)
        {
            Neuron parentParam = parent.tryGetChild(removeName);
            if (parentParam != null)
            {
                // Renamed before kill so the child no longer answers to its original name.
                parentParam.setName("__killed__" + this.getName());
                parentParam.kill();
            }
        }
    }

    /// <summary>
    /// The list is created on first use, and a repeated path-and-node pair is stored only once.
    /// </summary>
    public void AddChangeRef(string change, Neuron toNotify)
    {
        if (_registeredOnChangeList == null)
        {
            _registeredOnChangeList = new List<ChangeNotifyPair>();
        }

        if (FindOnChangeFor(change, toNotify) == -1)
        {
            _registeredOnChangeList.Add(new ChangeNotifyPair(change, toNotify));
        }
    }

    public void RemoveChangeRef(string change, Neuron toNotify)
    {
        int index = FindOnChangeFor(change, toNotify);
        if (index != -1)
        {
            _registeredOnChangeList.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns -1 when nothing is registered or no pair matches.
    /// </summary>
    private int FindOnChangeFor(string change, Neuron toNotify)
    {
        if (_registeredOnChangeList == null)
            return -1;

        return _registeredOnChangeList.FindIndex(
                                    (pair) =>
                                    {
                                        return pair.Matches(change, toNotify);
                                    });
    }

    /// <summary>
    /// A null filter matches every change; otherwise a substring match decides. For example, filter
    /// "score" on path "player/score" passes "&lt;this name&gt;/player/score" to the observer. The
    /// method always returns false.
    /// </summary>
    public override bool onChange(string changePath)
    {
        if (_registeredOnChangeList != null)
        {
            foreach (ChangeNotifyPair registeredChange in _registeredOnChangeList)
            {
                if (registeredChange.change == null // if change doesn't specify a path, notify all
                    || changePath.Contains(registeredChange.change))
                {
                    string notifyChangePath = getName() + "/" + changePath;
                    registeredChange.toNotify.onChange(notifyChangePath);
                }
            }
        }
        return false;
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        switch (messageItem.getName())
        {
            // Acts only once the root is registered. The relay child's text names a list under the
            // root, such as the tick list. A Relay named after this node is created there and
            // targets this node, so the node receives every message sent through that list.
            case INITIALISE_STRING:
                if (Facades<DeepThoughtRoot>.Instance == null)
                    return;
                
                Neuron relayListNeuron = tryGetChild(Relay.RELAY_STRING);
                
                if (relayListNeuron != null)
                {
                    Neuron list = Facades<DeepThoughtRoot>.Instance.tryGetChild(relayListNeuron.Text);
                    if (list != null)
                    {
                        Relay relayNode = getName().CreateNode(Relay.RELAY_STRING, list, null) as Relay;
                        relayNode.SetTarget(this);
                    }
                    else
                    {
                        Debug.LogWarning("Could not find relay list: " + relayListNeuron.Text);
                    }
                }
                break;
            case "setNumber":
                float value;
                // Reads a float from the message's reference value into Number.
                messageItem.GetRefValue(out value);
                Number = value;
			break;
            
            /// Is a neuron subscribed to broadcasts?
            case "addObserver":
                getValue().addObserver(messageItem.NeuronRef);
			break;
            
            /// Send a log to Unity
            case "log":
                Debug.Log("[" + getName() + "]: " + messageItem.Text);
			break;
            
            /// Send a log to Unity
            case "warning":
                Debug.LogWarning("[" + getName() + "]: " + messageItem.Text);
			break;
            
            /// Send an error to Unity
            case "error":
                Debug.LogError("[" + getName() + "]: " + messageItem.Text);
			break;
            
            default:
                base.onMessage(messageItem, resultItem);
                break;
        }
    }

    #region Helper Methods and Properties

    /// <summary>
    /// A missing target child, or any failure reading its reference, gives null rather than an
    /// exception.
    /// </summary>
    public Neuron Reference
    {
        get
        {
            Neuron result = null;

            Neuron targetNeuron = tryGetChild(TARGET_STRING);
            try
            {
                result = targetNeuron.NeuronRef;
            }
            catch (Exception ex)
            {
            }
            return result;
        }
    }
    #endregion
}
