// Stand-in for the ReceiverItem of the signal scripts: a receiver that gets a message after a delay.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public string action = "OnSignal";
    public float delay;

    public IEnumerator SendWithDelay(MonoBehaviour sender)
    {
        yield return new WaitForSeconds(delay);
        if (receiver != null)
            receiver.SendMessage(action);
        else
            Debug.LogWarning("No receiver for signal " + action + " from " + sender.name);
    }
}
