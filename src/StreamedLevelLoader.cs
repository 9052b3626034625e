/*
 * Streams level sections in a chain. When a collider on the named layer enters this trigger, it
 * loads the next listed section prefab asynchronously from the shared bundle and instantiates it.
 * It gives the bundle to every loader inside the new section and points the new section's unloader
 * at the previous object. It then repeats with the next entry, so one trigger loads all remaining
 * sections back to back.
 */
using UnityEngine;
using System.Collections;

public class StreamedLevelLoader : MonoBehaviour
{
	public string layer;
	public int[] sections;
	
	private int _layer;
	private AssetBundle _sectionAssetBundle;
	private int _currentSection;
	
	#region MonoBehaviour functions
	
	private void Awake()
	{
		// An unknown layer name gives -1, which no collider's layer matches.
		_layer = LayerMask.NameToLayer( layer );
			
		if ( sections == null )
		{
			return;
		}
	
		_currentSection = 0;
	}
	
	private void OnTriggerEnter( Collider collider )
	{
		if ( sections == null || collider.gameObject.layer != _layer )
		{
			return;
		}
		
		// The bundle is only set once StreamedLevelInit, or the loader that spawned this section,
		// has it.
		if ( _sectionAssetBundle == null )
		{
			Debug.LogError( "Cannot load next section because asset bundle is not available" );
			return;
		}
		
		// The first section's predecessor is this trigger's parent object.
		LoadNextSection( transform.parent.gameObject );
	}
	
	#endregion
	
	#region Private functions
	
	private string GetResourceName( int section )
	{
		// Pads to two digits, so section 3 becomes section03.
		return string.Format( "section{0:D2}", section );
	}
	
	private void LoadNextSection( GameObject previous )
	{
		if ( _currentSection < sections.Length )
		{
			// Post-increment uses each entry once. Once the array is used up, later triggers load
			// nothing.
			StartCoroutine( LoadNextSection( previous, sections[ _currentSection++ ] ) );
		}
	}
	
	private IEnumerator LoadNextSection( GameObject previous, int section )
	{
		string resource = GetResourceName( section );
		Debug.Log( "Loading Section : " + resource );

		AssetBundleRequest sectionLoadRequest = _sectionAssetBundle.LoadAsync( resource, typeof( GameObject ) );
		yield return sectionLoadRequest;

		GameObject sectionObject = Instantiate( sectionLoadRequest.asset ) as GameObject;
		
		InitialiseSectionLoaders( sectionObject );
		InitialiseSectionUnloader( sectionObject, previous );
		// Continues the chain with the new section as the predecessor of the one after it.
		LoadNextSection( sectionObject );
	}
	
	private void InitialiseSectionLoaders( GameObject sectionObject )
	{
		StreamedLevelLoader[] loaders = sectionObject.GetComponentsInChildren<StreamedLevelLoader>();
		foreach ( StreamedLevelLoader loader in loaders )
		{
			loader.SetSectionAssetBundle( _sectionAssetBundle );
		}
	}

	private void InitialiseSectionUnloader( GameObject sectionObject, GameObject previous )
	{
		Transform unloader = sectionObject.transform.FindChild( "Unloader" );
		if ( unloader != null )
		{
			SendSignalsOnTrigger component = unloader.gameObject.GetComponent<SendSignalsOnTrigger>();
			if ( component != null )
			{
				foreach ( ReceiverItem receiver in component.signals.receivers )
				{
					// Only the first matching receiver is retargeted, so firing the new section's
					// unloader destroys the previous section.
					if ( receiver.action == "OnDestroyLevelSection" )
					{
						receiver.receiver = previous;
						break;
					}
				}
			}
		}
	}

	#endregion
	
	#region Public functions

	public void SetSectionAssetBundle( AssetBundle assetBundle )
	{
		_sectionAssetBundle = assetBundle;
	}
	
	#endregion
}
