/*
 * Forwards the camera's post-render callback to the root node once the root exists, finding the
 * boot component by scene search in Start.
 */
using UnityEngine;

public sealed class DeepThoughtCameraPostRender : MonoBehaviour 
{
    DeepThoughtBehaviour deepThought = null;


    void Start ()
    {
        deepThought = FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
    }

    void OnPostRender()
    {
        if (deepThought != null && deepThought.RootNeuron != null)
            deepThought.RootNeuron.PostRender();
    }
}
