using UnityEngine;

public class GameSceneInitialise : MonoBehaviour {

    public string _titleSaveKey = "chima2012";

	public void Initialise()
    {
        Debug.Log("Setting title save key to " + _titleSaveKey);
        SaveDataFacade.TITLE_SAVE_KEY = _titleSaveKey;

        // load all flows defined in the current scene
        var flowLoader = GetComponent<FlowLoader>();
        if (flowLoader != null)
        {
            flowLoader.Initialise();
        }
        
		// subscribe layout facade to flow changes.
		Facades<FlowFacade>.Instance.AddLocationChangeTarget(Facades<GUILayoutFacade>.Instance);
		
        // set start the flow at the defined location
        if (flowLoader != null)
        {
            flowLoader.SetStartLocation();    
        }
	}

}
