using UnityEngine;

/// <summary>
/// A streamed level section that destroys itself when signalled.
/// </summary>
public class StreamedLevelSection : MonoBehaviour
{
	private void OnDestroyLevelSection()
	{
		Destroy(gameObject);
	}
}
