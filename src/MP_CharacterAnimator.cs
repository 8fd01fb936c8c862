/*
 * Drives a character's Animator and bends the spine and head bones to match aim pitch, for both
 * the local owner and networked copies. SetOwnerShip chooses the path. For the owner, pitch comes
 * from camController and movement from the velocity set by SetInput and applied in Update. For
 * remote copies, pitch and velocity are pushed in through MP_LUpdate_VLookAngle(float) and
 * MP_UpdatePlayerPosition. Jump, Land and Fall fire the trigger locally and send RPCs so the other
 * clients play it as well.
 */
using UnityEngine;

/// <summary>
/// A bone with a weight and an offset. Each frame it turns by (pitch - offset) × weight degrees
/// about the character's right axis.
/// </summary>
[System.Serializable]
public class BoneSegment
{
    public Transform bone;
    public float wieght;
    public float offset;
}

public class MP_CharacterAnimator : Photon.MonoBehaviour {

    /// <summary>
    /// An extra head tilt in degrees, scaled by the head segment's weight every frame: -15 × 0.5
    /// gives -7.5 degrees.
    /// </summary>
    public float headAngle = -15f;
    public BoneSegment[] boneSegments;
    public Animator animator;
    
    Vector3 velocity;
    private float verticalAngle;
    private MP_MovementController _moveController;
    private bool _inMelee;
    public CameraManager camController;
    private MP_NetworkPlayer netPlayer;
    /// <summary>
    /// Stays false until SetOwnerShip(true), so a character uses the remote path by default.
    /// </summary>
    private bool isMine;
    public BoneSegment headSegment;
    private void Awake()
    {
        netPlayer = GetComponent<MP_NetworkPlayer>();
    }

    void Start ()
	{
        _moveController = GetComponent<MP_MovementController>();
    }

    /// <summary>
    /// Runs after the Animator has written this frame's pose, so the bone rotations are added on
    /// top of the animated pose.
    /// </summary>
    void LateUpdate()
    {
        // determine the angles we need to rotate each bone

        if (isMine)
        {
            LUpdate_VLookAngle();
        }
        else
        {
            MP_LUpdate_VLookAngle();
        }
        
        Update_headangle();
    }


    void Update()
    {
        // update the player movement and direction when game owner
        if(isMine)
            UpdatePlayerPosition();
    }
    private void LUpdate_VLookAngle()
	{
       
        foreach (var segment in boneSegments)
        {
            if (camController != null)
            {
                // With pitch 30, offset 10 and weight 0.5, this bone turns 10 degrees.
                segment.bone.RotateAround(segment.bone.position, transform.right, (camController.getVerticalAngle() - segment.offset) * segment.wieght);
            }
        }

        if (camController != null)
        {
            animator.SetBool("Aiming", camController.isAiming());
        }
    }

    void Update_headangle()
    {
        if (headSegment.bone != null)
        {
            headSegment.bone.RotateAround(headSegment.bone.position, transform.right, headAngle * headSegment.wieght);
        }
    }

    void UpdatePlayerPosition()
    {
        // update the player animation base on the direction and speed
        float forward = Vector3.Dot(transform.forward, velocity);
        float sideways = Vector3.Dot(transform.right, velocity);

            animator.SetFloat("Speed", velocity.magnitude);

        animator.SetFloat("Vertical", forward);
        animator.SetFloat("Horizontal", sideways);
        animator.SetBool("Running", _moveController.isRunning);
    }

    void MP_LUpdate_VLookAngle()
    {
        // Only the first segment's bone is checked for null, because SetAnimator fills only
        // boneSegments[0]; any other segments must be set elsewhere.
        if (boneSegments[0].bone != null)
        {
            foreach (var segment in boneSegments)
            {
                segment.bone.RotateAround(segment.bone.position, transform.right, (verticalAngle - segment.offset) * segment.wieght);
            }
        }
    }

     /// <summary>
     /// Only stores the pitch for a remote copy; the next LateUpdate applies it to the bones.
     /// </summary>
     public void MP_LUpdate_VLookAngle(float _verticalAngle)
    {
        verticalAngle = _verticalAngle;
    }

    public void MP_UpdatePlayerPosition(bool running, Vector3 _vel)
    {
        // update the player animation base on the direction and speed
        float forward = Vector3.Dot(transform.forward, _vel);
        float sideways = Vector3.Dot(transform.right, _vel);

        animator.SetFloat("Speed", _vel.magnitude);
        animator.SetFloat("Vertical", forward);
        animator.SetFloat("Horizontal", sideways);
        animator.SetBool("Running", running);
    }

    /// <summary>
    /// The RPC receivers only set the trigger and never send it on again, so a jump cannot echo
    /// back and forth between clients.
    /// </summary>
    [PunRPC]
    public void JumpSync()
    {
        if (!animator)
            return;

        animator.SetTrigger("Jump");
    }

    [PunRPC]
    public void FallSync()
    {
        if (!animator)
            return;

        animator.SetTrigger("Fall");
    }

    [PunRPC]
    public void LandSync()
    {
        if (!animator)
            return;

        animator.SetTrigger("Land");
    }

    public void Die()
    {
        if (!animator)
            return;

        animator.SetTrigger("Die");
    }

    public void Revive()
    {
        if (!animator)
            return;

        animator.SetTrigger("Revive");
    }

    public void Fire()
    {
        if (!animator)
            return;

        animator.SetTrigger("Fire");
    }

    public void Jump()
    {
        if (animator == null)
            return;

        animator.SetTrigger("Jump");
        // Others excludes the sender, which has already set the trigger above.
        photonView.RPC("JumpSync", PhotonTargets.Others);
    }
    public void Land()
    {
        if (animator == null)
            return;

        animator.SetTrigger("Land");
        photonView.RPC("LandSync", PhotonTargets.Others);
    }
    public void Fall()
    {
        if (animator == null)
            return;

        animator.SetTrigger("Fall");
        photonView.RPC("FallSync", PhotonTargets.Others);
    }

    public void ThrowGrenade()
    {
        if (animator == null)
            return;

        animator.SetTrigger("ThrowGrenade");
    }

    public void ReloadWeapon()
    {
        if (animator == null)
            return;

        animator.SetTrigger("Reload");
    }

    public void endReloadWeapon()
    {
        if (animator == null)
            return;

        animator.SetTrigger("EndReload");
    }

    // change the animator


    public void ChangeAnimator(RuntimeAnimatorController _newAnim)
    {
        if (animator == null)
            return;

        animator.runtimeAnimatorController = null;
        animator.runtimeAnimatorController = _newAnim;
    }

    public void SetInput(float velX, float velZ)
    {
        // The input lies on the horizontal plane, so y is always 0.
        velocity = new Vector3(velX, 0, velZ);
    }

    public void SetAnimator(Animator _animator)
    {
        animator = _animator;

        // The bones are looked up again by name in the new model. If no match is found the result
        // is null, and the null checks in MP_LUpdate_VLookAngle and Update_headangle skip that
        // bone.
        boneSegments[0].bone = SearchHierarchyForBone(_animator.transform, "Character_Spine");
        headSegment.bone = SearchHierarchyForBone(_animator.transform, "Character_Neck");
    }

    /// <summary>
    /// Searches depth-first, checking the current node before its children in order; the first
    /// match wins.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }

        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public Animator getAnimator()
    {
        return animator;
    }

    public void SetOwnerShip(bool val)
    {
        isMine = val;
    }
}
