/*
 * A projectile that moves itself every physics step, turning to face velocity and stepping its
 * position directly. SetUp and Send defer to the base class.
 */
using UnityEngine;

public class RigidProjectile : Projectile
{
    Rigidbody myRigid;
    public GameObject bulletGO;
    public float waitTime = 1f;

    public override void SetUp(ProjectileInfo info)
    {
        base.SetUp(info);
    }

    public override void Send(Vector3 direction)
    {
        base.Send(direction);
    }

    private void FixedUpdate()
    {
        transform.forward = velocity;
        transform.position += velocity * Time.deltaTime;
    }
}
