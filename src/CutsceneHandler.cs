using UnityEngine;

/// <summary>
/// CutsceneHandler (hookd with <see cref="DuelController"/>) informs the <see cref="DuelController"/> of the cutscene's completion by calling OnCutsceneComplete()
/// </summary>
public class CutsceneHandler : MonoBehaviour {
	
	/// <summary>
	/// This is set by the duel controller when the cutscene (this gameObject) is spawned and let the cutscene information the handler that it has completed a part
	/// of the duel/race sequence
	/// </summary>
	[System.NonSerialized]
	public DuelController duelController;
	
	public void OnCutsceneComplete()
	{
		if( duelController != null )
		{
			duelController.OnCutSceneComplete();
		}
		else
		{
			Debug.LogWarning("DuelController has not been set by the time cutscene [" + gameObject.name.Replace("(Clone)", string.Empty) + "] finished. Cannot continue sequence.");
			//We don't need to send RaceFinished, because that kind of functionality is only needed for GameModes. This is obviously Testbed.
		}
	}

}
