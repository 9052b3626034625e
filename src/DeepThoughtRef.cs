/*
 * Spawns the boot prefab only when no DeepThoughtBehaviour exists yet, so reloading a scene that
 * holds this reference does not add a second copy. It also keeps Unity running in the background.
 */
using UnityEngine;

using DeepThought;

/// <summary>
/// Use this at the scene level to instantiate the game object which 
/// references the DeepThought prefab.  A GameObject with this
/// class should never be deleted.
/// </summary>
public class DeepThoughtRef : MonoBehaviour
{
    void Awake()
    {        
        //this makes sure unity continues to update even when iOS has had a break
        Application.runInBackground = true;

        //If no Deep Thought exists yet, instantiate the prefab
        if (FindObjectOfType(typeof(DeepThoughtBehaviour)) == null)
        {
            Instantiate(deepThought);
        }
    }

    public GameObject deepThought;

}
