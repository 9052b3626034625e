/*
 * Trigger volumes along a route that tell the player's vehicle it has crossed them. A CheckPoint
 * sends CrossedCheckpoint, a RipPoint sends CrossedRipPoint, each with a CheckpointCrossInfo, to
 * the root object of the vehicle whose collider (on the Player layer) entered.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
	/// <summary>
	/// The single argument of the crossing messages.
	/// </summary>
	public class CheckpointCrossInfo
	{
		public CheckPoint _checkpoint;
	}

	protected virtual string _pCrossedMessage
	{
		get { return "CrossedCheckpoint"; }
	}

	private void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject.layer != LayerMask.NameToLayer( "Player" ) )
		{
			return;
		}

		CheckpointCrossInfo info = new CheckpointCrossInfo();
		info._checkpoint = this;
		other.transform.root.gameObject.SendMessage( _pCrossedMessage, info, SendMessageOptions.DontRequireReceiver );
	}
}
