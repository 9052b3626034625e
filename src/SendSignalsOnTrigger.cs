/*
 * Sends its signals when the player's vehicle (on the Player layer) enters its trigger: a level
 * section's "Unloader" tells the section behind it to go (OnDestroyLevelSection), a finish line
 * tells its DuelController that the player has arrived (OnPlayerEnter).
 */
using UnityEngine;

public class SendSignalsOnTrigger : MonoBehaviour
{
	public SignalSender signals;

	private void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject.layer != LayerMask.NameToLayer( "Player" ) )
		{
			return;
		}
		signals.SendSignals( this );
	}
}
