/*
 * The first time any collider enters its trigger, hides the mesh renderers under each listed
 * object one at a time, through a coroutine that waits between renderers and between objects so
 * the work is spread out.
 */
using UnityEngine;
using System.Collections;

public class PortalCullDisable : MonoBehaviour
{
    public GameObject[] gameObjectsToDisable;
    public Vector3 samplerOffset = Vector3.zero;
    public float delayBetweenObjects;
    public float delayBetweenRenderers;

    private bool _done;

    void OnTriggerEnter(Collider other)
    {
        if (_done)
        {
            return;
        }
        // Set before the coroutine starts so any later trigger entry cannot begin a second pass.
        _done = true;
        StartCoroutine(DisableObjects());
    }

    IEnumerator DisableObjects()
    {
        foreach (GameObject obj in gameObjectsToDisable)
        {
            if (obj == null)
            {
                Debug.LogWarning("Missing object in " + name + " portal culler");
                continue;
            }
            MeshRenderer[] meshRends = obj.GetComponentsInChildren<MeshRenderer>();
            int rendLen = meshRends.Length;
            for( int rendI = 0; rendI < rendLen; ++rendI)
            {
                meshRends[rendI].enabled = false;
                yield return new WaitForSeconds(delayBetweenRenderers);
            }
            yield return new WaitForSeconds(delayBetweenObjects);
        }
    }
}
