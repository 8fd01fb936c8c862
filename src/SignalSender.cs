/*
 * Starts a delayed-send coroutine for each receiver, run on the sending behaviour.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender  {

	public ReceiverItem[] receivers;
	
	public bool onlyOnce;
	
	
	private bool hasFired = false;
	
	public void SendSignals( MonoBehaviour sender ) {
		// With onlyOnce set, only the first call fires; hasFired is still set when onlyOnce is
		// off.
		if(!hasFired || !onlyOnce)
		{
		    for( int x = 0; x < receivers.Length; x++ )
		        sender.StartCoroutine(receivers[x].SendWithDelay(sender));
		}
		hasFired = true;
	}
}
