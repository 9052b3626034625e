/*
 * Loads levelName additively in the background when signalled, via a coroutine, then signals
 * onLoadComplete with itself once loading finishes.
 */
using UnityEngine;
using System.Collections;

public class AdditiveSceneLoader : MonoBehaviour {
	
	public string levelName;
	public SignalSender onLoadComplete;
	
	private void OnSignal ()
	{
		StartCoroutine(LoadLevel());
	}
	
	private IEnumerator LoadLevel ()
	{
		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
		AsyncOperation levelLoader = Application.LoadLevelAdditiveAsync(levelName);
		yield return levelLoader;
		
		onLoadComplete.SendSignals(this);
	}
}
