/*
 * On any trigger entry, moves the assigned object to the target's position; does nothing if either
 * is unset.
 */
using UnityEngine;

public class MoveObjectTrigger : MonoBehaviour {

	public GameObject objectToMove;
	public Transform targetTransform;
	
	void OnTriggerEnter(Collider other) {
		if(objectToMove == null || targetTransform == null)
			return;
		
		objectToMove.transform.position = targetTransform.position;
	}
}
