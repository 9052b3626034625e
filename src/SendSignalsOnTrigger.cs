// SKELETON: to be written for real by the race owner.
using UnityEngine;

public class SendSignalsOnTrigger : MonoBehaviour
{
	public SignalSender signals;
}
