/*
 * Deactivates every listed GameObject whenever any collider enters this trigger.
 */
using UnityEngine;

public class DeactivateTrigger : MonoBehaviour {

	public GameObject[] objects;
	
	
	void OnTriggerEnter(Collider other) {
		for(int i=0;i<objects.Length;i++)
		{
			objects[i].SetActive(false);	
		}	
	}
}
