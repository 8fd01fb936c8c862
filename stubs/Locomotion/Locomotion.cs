// Stand-in for the Locomotion System: the Motor base of character motors, Util vector helpers and DrawArea.
using UnityEngine;

public abstract class Motor : MonoBehaviour
{
    // Speed in units per second for a movement direction of length 1.
    public float maxSpeed = 1.5f;
    // In the motor's local space, length up to 1.
    public Vector3 desiredMovementDirection;
    public Vector3 desiredFacingDirection;
    public Quaternion alignCorrection = Quaternion.identity;

    // World-space velocity asked for: the movement direction turned by the motor's rotation, at maxSpeed.
    public Vector3 desiredVelocity
    {
        get { return transform.rotation * desiredMovementDirection * maxSpeed; }
    }
}

public static class Util
{
    public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
    {
        return v - Vector3.Project(v, normal);
    }

    // Turns `from` toward `to` by at most `angle` degrees.
    public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float angle)
    {
        float between = Vector3.Angle(from, to);
        return between <= angle ? to : Vector3.Slerp(from, to, angle / between);
    }
}

// Maps points of a canvas (canvasMin..canvasMax in x and y) into the area min..max; z passes through.
public class DrawArea
{
    public Vector3 min;
    public Vector3 max;
    public Vector3 canvasMin = Vector3.zero;
    public Vector3 canvasMax = Vector3.one;

    public DrawArea(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public virtual Vector3 Point(Vector3 p)
    {
        float x = Mathf.Lerp(min.x, max.x, Mathf.InverseLerp(canvasMin.x, canvasMax.x, p.x));
        float y = Mathf.Lerp(min.y, max.y, Mathf.InverseLerp(canvasMin.y, canvasMax.y, p.y));
        return new Vector3(x, y, p.z);
    }
}
