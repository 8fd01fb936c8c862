// Stand-in for FingerGestures: the tap gesture and the "OnTap" message it sends to a GameObject.
using UnityEngine;

public class TapGesture
{
    public Vector2 Position { get; set; }
}

public static class FingerGestures
{
    // HOST ONLY (not FingerGestures API): a tap at screen `position` recognised on `target`;
    // sends it "OnTap" with the TapGesture, as the recogniser does.
    public static void SendTap(GameObject target, Vector2 position)
    {
        target.SendMessage("OnTap", new TapGesture { Position = position }, SendMessageOptions.DontRequireReceiver);
    }
}
