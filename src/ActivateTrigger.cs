/*
 * Activates every listed GameObject whenever any collider enters this trigger, with no layer
 * check.
 */
using UnityEngine;

public class ActivateTrigger : MonoBehaviour {

	public GameObject[] objects;
	
	
	void OnTriggerEnter(Collider other) {
		for(int i=0;i<objects.Length;i++)
		{
			objects[i].SetActive(true);	
		}
	}
}
