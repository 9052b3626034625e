// Stand-in for SignalSender and ReceiverItem, the outside signal helper that scene scripts hold as
// inspector fields (StreamedLevelInit, AdditiveSceneLoader, SendSignalsOnTrigger): sending starts
// one coroutine per receiver on the sender, which waits the receiver's delay and then sends it
// the action message (by default OnSignal). With onlyOnce it fires the first time only.
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SignalSender
{
    public bool onlyOnce;
    public ReceiverItem[] receivers;

    bool _hasFired;

    public void SendSignals(MonoBehaviour sender)
    {
        if (_hasFired && onlyOnce)
        {
            return;
        }
        foreach (ReceiverItem item in receivers)
        {
            sender.StartCoroutine(item.SendWithDelay(sender));
        }
        _hasFired = true;
    }
}

[System.Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public string action = "OnSignal";
    public float delay;

    public IEnumerator SendWithDelay(MonoBehaviour sender)
    {
        yield return new WaitForSeconds(delay);
        if (receiver)
        {
            receiver.SendMessage(action);
        }
        else
        {
            Debug.LogWarning("No receiver of signal \"" + action + "\" on object " + sender.name + " (" + sender.GetType().Name + ")");
        }
    }
}
