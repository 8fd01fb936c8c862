using UnityEngine;

/// <summary>
/// Base of the bullets a gun fires for show. SetUp takes the gun's ProjectileInfo, Send gives the
/// bullet its velocity; subclasses move it. The gun pools and returns bullets itself.
/// </summary>
public class Projectile : MonoBehaviour
{
    public Vector3 velocity;
    protected ProjectileInfo info;

    public virtual void SetUp(ProjectileInfo info)
    {
        this.info = info;
    }

    public virtual void Send(Vector3 direction)
    {
        velocity = direction.normalized * info.speed;
    }
}
