/*
 * Keeps this object on the surface below its parent, tilted to the surface normal and faded with
 * height, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class StickToFloor : MonoBehaviour
{
	private Vector3 origin;
	private Vector3 point;
	private Vector3 previous;

	private RaycastHit hitInfo;

	public LayerMask layerMask;
	public float fadeDistance = 1.0f;

	void Start ()
	{
		point = new Vector3(0, 0, 0);
		hitInfo = new RaycastHit();
		previous = Vector3.zero;
	}

	void Update()
	{
		// Re-casts only after the parent has moved at least 0.001 units since the last cast.
		if (Vector3.Distance(previous, transform.parent.position) >= 0.001f)
		{
			origin = transform.parent.position;
			origin.y += 1.0f;

			if (Physics.Raycast(origin, -Vector3.up, out hitInfo, Mathf.Infinity, layerMask))
			{
				Vector3 forward = transform.parent.forward;
				forward.y = 0.0f;

				renderer.enabled = true;

				point.x = origin.x;
				// hitInfo.distance is measured from the origin raised by 1, so this sits the
				// object 0.15 above the hit point.
				point.y = (origin.y - hitInfo.distance) + 0.15f;
				point.z = origin.z;

				transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal) * Quaternion.LookRotation(forward.normalized);
				transform.position = point;

				Color color = renderer.sharedMaterial.color;
				// With fadeDistance 1, a hit 1.5 below the origin gives alpha 1 - 0.5 = 0.5; any
				// hit within 1 stays fully opaque.
				color.a = 1.0f - Mathf.Clamp01((hitInfo.distance - 1.0f) / fadeDistance);

				if (Application.isPlaying)
				{
					// In play, renderer.material yields a per-renderer copy, so the shared asset
					// keeps its colour.
					renderer.material.color = color;
				}
				else
				{
					renderer.sharedMaterial.color = color;
				}
			}
			else
			{
				renderer.enabled = false;
			}

			previous = transform.parent.position;
		}

	}
}
