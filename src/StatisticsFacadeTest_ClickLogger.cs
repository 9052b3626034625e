/*
 * Polls each frame for the primary mouse button (button 0) being released; on release the branch
 * takes no action.
 */
using UnityEngine;

public class StatisticsFacadeTest_ClickLogger : MonoBehaviour
{
	void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
		}
	}
}
