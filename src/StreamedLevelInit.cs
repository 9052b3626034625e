/*
 * On Awake, downloads one asset bundle, hands it to each listed initial loader, then fires the
 * optional completion signals.
 */
using UnityEngine;
using System.Collections;

public class StreamedLevelInit : MonoBehaviour
{
	public StreamedLevelLoader[] initialLoaders;
	public string sectionAssetBundle;
	public SignalSender initCompleteSignalSender;
	
	#region MonoBehaviour functions
	
	private void Awake()
	{
		if ( !sectionAssetBundle.StartsWith( "http://" ) )
		{
			sectionAssetBundle = string.Format( "file://{0}/../assetbundles/{1}_iOS.assetbundle", Application.dataPath, sectionAssetBundle );
		}
		
		StartCoroutine( LoadAssetBundle() );
	}

	#endregion
	
	#region Private functions
	
	private IEnumerator LoadAssetBundle()
	{
		Debug.Log( "Loading Level Assetbundle " + sectionAssetBundle );
		WWW loadRequest = new WWW( sectionAssetBundle );
		// Suspends until the download finishes, so the loaders only receive the bundle once it
		// exists.
		yield return loadRequest;
		Debug.Log( "Level Asset Bundle Loaded" );
		
		foreach ( StreamedLevelLoader loader in initialLoaders )
		{
			loader.SetSectionAssetBundle( loadRequest.assetBundle );
		}
		
		if ( initCompleteSignalSender != null )
		{
			initCompleteSignalSender.SendSignals( this );
		}
	}	
	
	#endregion
}
