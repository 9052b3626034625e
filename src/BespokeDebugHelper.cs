/*
 * Publishes the last-awakened instance through a static accessor, keeps it across scene loads, and
 * holds three debug switches for other code to read.
 */
using UnityEngine;

public class BespokeDebugHelper : MonoBehaviour
{
	private static BespokeDebugHelper _instance = null;
	public static BespokeDebugHelper _pInstance
	{
		get { return _instance; }
	}
	public bool removeActivationTriggers = true;
	public bool removePickups = true;
	public bool disablePortalCull = true;
	
	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
}
