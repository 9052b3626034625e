/*
 * Logs each direct child's name with its world and local positions, one line per child;
 * grandchildren are not visited.
 */
using UnityEngine;

public class DebugChildrenTransforms : MonoBehaviour
{
	public void DebugChildren()
	{
		for ( int i = 0; i < transform.childCount; i ++ )
		{
			Transform childTransform = transform.GetChild( i );
			Debug.Log( childTransform.gameObject.name + ": worldpos = " + childTransform.position + ", localpos = " + childTransform.localPosition );
		}
	}
}
