// SKELETON: to be written for real by the race owner.
using UnityEngine;

[System.Serializable]
public class SignalSender
{
	public ReceiverItem[] receivers;
	public void SendSignals(MonoBehaviour sender) { throw new System.NotImplementedException(); }
}

[System.Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action;
}
