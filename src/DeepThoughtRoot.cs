/*
 * Root of the node tree, registered as a facade so other nodes can find it. Initialise builds
 * reusable tick and lateTick messages, looks up the child lists that hold relays, registers the
 * root and then sends initialise down the tree. Each frame Update and LateUpdate push those
 * messages through every relay in the matching list whose target exists and is not disabled.
 */
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

public sealed class DeepThoughtRoot : NeuronEx
{
    const string RELAY_STRING = "relay";
    const string ENABLED_STRING = "enabled";

    DeepThoughtBehaviour _deepThoughtBehaviour = null;

    Neuron tickMessage = null;
    Neuron lateTickMessage = null;

    Neuron tickRelayList = null;
    Neuron lateTickRelayList = null;

    Neuron enabledNeuron = null;

    // When relaynodes change, refresh relaylist
    List<Neuron> _relays = new List<Neuron>();
    List<Neuron> _lateRelays = new List<Neuron>();

    /// <summary>
    /// Blocks relaying until Initialise has finished.
    /// </summary>
    bool initialised = false;
    /// <summary>
    /// Nothing in this class sets this; LoadPrefabs waits for it.
    /// </summary>
    public bool LocalisationLoaded = false;

    public DeepThoughtRoot(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {                
    }	

    public DeepThoughtBehaviour DeepThought { get { return _deepThoughtBehaviour; } }    

    public Neuron GetTickRelayList() { return tickRelayList; }
    public Neuron GetLateTickRelayList() { return lateTickRelayList; }

    public void Initialise(DeepThoughtBehaviour deepThoughtBehaviour)
    {
        Debug.Log("DeepThoughRoot Initialise - START");
        _deepThoughtBehaviour = deepThoughtBehaviour;

        tickMessage = TICK_STRING.CreateMessage(null);
        tickRelayList = tryGetChild(TICK_STRING);

        Debug.Log("DeepThoughRoot Initialise - TICK MADE");

        lateTickMessage = "lateTick".CreateMessage(null);
        lateTickRelayList = tryGetChild("lateTick");

        Debug.Log("DeepThoughRoot Initialise - LATE TICK MADE");

        // This must come before the initialise message. NeuronEx nodes look the root up through
        // Facades while handling that message and do nothing if it is missing, so their relays
        // would never be created.
        Facades<DeepThoughtRoot>.Register(this);

        Debug.Log("DeepThoughRoot Initialise - REGISTERED");

        message(INITIALISE_STRING.CreateMessage(DOWN_STRING));

        Debug.Log("DeepThoughRoot Initialise - INIT MSG MADE");

        // Set last so Update does not relay before the tree has been initialised.
        initialised = true;
        
        Debug.Log("DeepThoughRoot Initialise - FINISH");
    }
    
    public void Update()
    {
        if (DeepThoughtTickRelayHandler._pInstance != null
          && DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates)
        {
            return;
        }

        if (initialised == false)
            return;

        if (tickRelayList == null)
        {
            // This should not happen probably
            Debug.LogWarning("tick relay root is null. Many things rely on tick.");
            return;
        }

        SendRelays(tickRelayList, _relays, tickMessage);
    }


    public void LateUpdate()
    {
        if (DeepThoughtTickRelayHandler._pInstance != null
             && DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates)
        {
            return;
        }

        if (initialised == false)
            return;

        SendRelays(lateTickRelayList, _lateRelays, lateTickMessage);
    }

    /// <summary>
    /// The cache is rebuilt only when its size differs from the list node's child count. For
    /// example, with 3 cached, a Sequence adding a fourth relay gives 4 ≠ 3 and forces a refresh. A
    /// relay with no target is skipped. So is one whose target has an enabled child holding false,
    /// while a target with no enabled child is sent to.
    /// </summary>
    private void SendRelays(Neuron relayRoot, List<Neuron> relays, Neuron message)
    {
        if (relayRoot == null)
            return;

        // Very low cost result check is child numbers haven't changed.
        if (relays.Count != relayRoot.numChildren)
        {
            relays.Clear();
            relayRoot.getChildren(RELAY_STRING, relays);
        }

        Relay relay = null;
        for (int i = relays.Count - 1; i >= 0; --i)
        {
            relay = (Relay)relays[i];
            if (relay.Reference == null)
                continue;

            Neuron refEnabledNeuron = relay.Reference.tryGetChild(ENABLED_STRING);
            if (refEnabledNeuron != null && refEnabledNeuron.getValue().getBoolean() == false)
                continue;


            // Send goes straight to the target and bypasses the relay's limit filter; a relay
            // whose target has died kills itself here.
            relay.Send(message);
        }
    }

	public void PostRender()
	{
		//you can place this is your UserInput or whatever you want
	}

    public void GUIRepaint()
    {
        //call this from GUI->DeepThoughtRoot
    }

    public void GUIEvent()
    {
        //call this from GUI->DeepThoughtRoot
    }
    
    public void DrawGizmos()
    {
        //you can place this is your UserInput or whatever you want
    }
}
