/*
 * Attaches a flow model, read from an XML text asset, to the scene's DeepThoughtBehaviour and
 * makes it reachable through Facades<FlowFacade>. Initialise runs from Start, but other code may
 * call it earlier, and repeat calls do nothing once registration has succeeded. SetStartLocation
 * needs a successful Initialise before it, because it uses the stored facade, and it then removes
 * this component.
 */
using UnityEngine;

using DeepThought;
using DeepThought.TinyXML;
using DeepThought.Extensions;

/// <summary>
/// Flow loadable inclusion. Include the script in any level that wishes to include the FLOW xml model,
/// specified in the flowXml variable. By referring to the start location, a FlowLoader.SetStartLocation() will 
/// set the start location once for the lifetime of the project. 
/// </summary>
public class FlowLoader : MonoBehaviour
{
	#region Flow loader exposed interface
	
	/// <summary>
	/// The flow xml file. Upon play, the game level will attach this to Deep Thought
	/// as a flow facade.
	/// </summary>
	public TextAsset flowXml;
	
	/// <summary>
	/// The start location. If set once, on initialisation your scene should set this as the 
	/// current location by calling FlowLoader.SetStartLocation
	/// </summary>
	public string startLocation;
		
	#endregion

	
	/// <summary>
	/// Set in Initialise by a scene-wide search, which uses whichever DeepThoughtBehaviour it
	/// finds.
	/// </summary>
	private DeepThoughtBehaviour deepThought;
	
	private FlowFacade _flowFacade;
	/// <summary>
	/// This is set only after the facade is registered. Any early return (no XML, no
	/// DeepThoughtBehaviour, or a created node that isn't a FlowFacade) leaves it false, so a later
	/// call tries again.
	/// </summary>
	private bool _initialised;
	
    /// <summary>
    /// Show flow debug.
    /// </summary>
    public bool showFlowDebug = true;

		
	/// <summary>
	/// Initialise the flow handler and register the flow facade
	/// </summary>
	private void Start()
	{
		Initialise();			
	}
	
	public void Initialise()
	{
		if(_initialised)
		{
			return;
		}
		
		//The flowXml is required for a flow loader to function
		if(flowXml == null)
		{
			Debug.LogWarning("Flow loader has no XML assigned: ignoring");
			return;
		}
		
		deepThought = FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
		
		if(deepThought == null)
		{
			Debug.LogError("Flow Loader could not find Deep Thought!");
			return;
		}
		
		//Flow facades are standard in any LEGO Game project
		DeepThought.NeuronFactoryStore.add<FlowFacade>("FlowFacade");
		
		// The FlowFacade factory registration just above must come first so the parser can build
		// that type from the XML. The as-cast gives null when the created node is of another type.
		_flowFacade = deepThought.RootNeuron.add(flowXml.text) as FlowFacade;
		
		if(_flowFacade == null)
		{
			Debug.LogError("Loaded " + flowXml.name + " did not contain a flow facade!");
			return;
		}
		
		Facades<FlowFacade>.Register(_flowFacade);
		
		//Mark as Initiaed to prevent double Registrations and still ensure the loader is up and running.
		_initialised = true;
	}

    /// <summary>
    /// Sets the start location. 
    /// WARNING: Destroys the loader AFTER being called, this is so that it does not prevent 
    /// level changes. Please ensure that you only need the variable to be changed once. 
    /// </summary>
    public void SetStartLocation()
    {
        // The location is set before the history is cleared.
        _flowFacade.CurrentLocation = startLocation;
        _flowFacade.ClearHistory();

        // Destroy(this) removes only this component, not its GameObject. The facade stays
        // registered in Facades<FlowFacade>.
        Destroy(this);
    }


}
