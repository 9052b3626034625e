/*
 * Sends its signals when a collider enters its trigger: a level section's "Unloader" tells the
 * section behind it to go (OnDestroyLevelSection), a finish line tells its DuelController that the
 * player has arrived (OnPlayerEnter).
 */
using UnityEngine;

public class SendSignalsOnTrigger : MonoBehaviour
{
	public SignalSender signals;

	private void OnTriggerEnter( Collider other )
	{
		signals.SendSignals( this );
	}
}
