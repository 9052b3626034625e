using UnityEngine;

/// <summary>
/// DuelControllerSpawner is invisible, and sits at the end of the finish line in a scene.
/// It spawns the DuelController at the end of the race. It is important that this object
/// persists until the duel controller is instantiated. This is the reason it works like this, 
/// placing the spawner within a prefabbed finish line.
/// </summary>
public class DuelControllerSpawner : MonoBehaviour {
	
	public GameObject duelControllerPrefab = null;
	
	// Use this for initialization
	void Start () {
		if(duelControllerPrefab != null)
		{
			GameObject spawnedController = Instantiate(duelControllerPrefab) as GameObject;
			spawnedController.transform.parent = transform;
			spawnedController.transform.localPosition = Vector3.zero;
			spawnedController.transform.rotation = transform.rotation;
		}
	}
}
