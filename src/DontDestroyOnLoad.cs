/*
 * Keeps the object it sits on alive across scene loads by marking it in Awake; after that it does
 * nothing.
 */
using UnityEngine;

/// <summary>
/// Designed to be placed on top-level prefabs that carry over to the next scene.
/// Otherwise, when objects are deleted on scene load, for example, the the reference
/// of the environment object will become assigned to the destroyed object.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

    // Use this for initialization
	void Awake ()
    {
        DontDestroyOnLoad(gameObject);
	}
}
