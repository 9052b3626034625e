/*
 * Switches on one of two groups of GameObjects, chosen by the memory the device reports, at Awake
 * or when ActivateObjects is called; the other group is left as it is.
 */
using UnityEngine;

public class ActivateBasedOnMemoryMode : MonoBehaviour {

	public GameObject[] lowMemObjects;
	public GameObject[] hiMemObjects;
	
	public bool forceLowMemory = false;
	
	// Use this for initialization
	void Awake () {
		
		if(activateOnAwake)
		{
			ActivateObjects();	
		}
			
	}
	
	public void ActivateObjects()
	{
		Debug.Log("ActivateBasedOnMemoryMode::ActivateObjects()");
		
		// systemMemorySize is in megabytes, so 200 counts as low memory while 256 or 512 does not.
		bool isLowMemMode = SystemInfo.systemMemorySize < 256;
		
		if(forceLowMemory) isLowMemMode = true;
		
		if(isLowMemMode)
		{
			for(int i=0;i<lowMemObjects.Length;i++)
			{
				lowMemObjects[i].SetActive(true);
			}
		}
		else
		{
			for(int i=0;i<hiMemObjects.Length;i++)
			{
				hiMemObjects[i].SetActive(true);
			}
		}
		
		Debug.Log("ActivateBasedOnMemoryMode::~ActivateObjects()");
	}
	
	public bool activateOnAwake = true;
}
