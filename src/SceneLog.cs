/*
 * Writes its inspector-set message to the console when OnSignal runs.
 */
using UnityEngine;



public class SceneLog : MonoBehaviour {
	public string message;
	
	void OnSignal() {
		Debug.Log(message);
	}
}
