/*
 * Feeds movement and camera state into a character's Animator and bends its spine and neck.
 * SetAnimator must run before the first Update, because animator starts null; it also finds the
 * spine and neck bones by name. SetInput supplies the velocity, which each Update splits into
 * forward and side speed in the character's frame. Each LateUpdate runs after animation has posed
 * the bones. It rotates the bone segments about the character's right axis by the camera pitch,
 * then tilts the neck by headAngle.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	public BoneSegment[] boneSegments;

	public BoneSegment headSegment;

	public float headAngle = -15f;

	private CameraManager camController;

	private Animator animator;

	private MovementController _moveController;

	private Vector3 velocity;

	private bool _inMelee;

	private void Start()
	{
		this.camController = Camera.main.GetComponent<CameraManager>();
		this._moveController = base.GetComponent<MovementController>();
	}

	private void LateUpdate()
	{
		this.LUpdate_VLookAngle();
		this.Update_headangle();
	}

	private void Update()
	{
		this.UpdatePlayerPosition();
	}

	private void LUpdate_VLookAngle()
	{
		foreach (BoneSegment boneSegment in this.boneSegments)
		{
			if (this.camController != null)
			{
				// Turns each bone by (pitch - offset) * weight degrees; pitch 30, offset 10 and
				// weight 0.5 give 10 degrees, added on top of this frame's animated pose.
				boneSegment.bone.RotateAround(boneSegment.bone.position, base.transform.right, (this.camController.getVerticalAngle() - boneSegment.offset) * boneSegment.wieght);
			}
		}
		if (this.camController != null)
		{
			this.animator.SetBool("Aiming", this.camController.isAiming());
		}
	}

	private void Update_headangle()
	{
		this.headSegment.bone.RotateAround(this.headSegment.bone.position, base.transform.right, this.headAngle * this.headSegment.wieght);
	}

	private void UpdatePlayerPosition()
	{
		// Dot products give velocity along local axes. Facing +Z with velocity (1, 0, 2), forward
		// speed is 2 and side speed is 1.
		float forwardSpeed = Vector3.Dot(base.transform.forward, this.velocity);
		float sideSpeed = Vector3.Dot(base.transform.right, this.velocity);
		this.animator.SetFloat("Speed", this.velocity.magnitude);
		this.animator.SetFloat("Vertical", forwardSpeed);
		this.animator.SetFloat("Horizontal", sideSpeed);
		this.animator.SetBool("Running", (bool)this._moveController.isRunning);
	}

	public void Die()
	{
		this.animator.SetTrigger("Die");
	}

	public void Revive()
	{
		this.animator.SetTrigger("Revive");
	}

	public void Fire()
	{
		this.animator.SetTrigger("Fire");
	}

	public void ThrowGrenade()
	{
		this.animator.SetTrigger("ThrowGrenade");
	}

	public void ReloadWeapon()
	{
		this.animator.SetTrigger("Reload");
	}

	public void endReloadWeapon()
	{
		this.animator.SetTrigger("EndReload");
	}

	public void ChangeAnimator(RuntimeAnimatorController _newAnim)
	{
		if (this.animator == null)
		{
			return;
		}
		this.animator.runtimeAnimatorController = null;
		this.animator.runtimeAnimatorController = _newAnim;
	}

	public void SetInput(float velX, float velZ)
	{
		this.velocity = new Vector3(velX, 0f, velZ);
	}

	public void SetAnimator(Animator _animator)
	{
		this.animator = _animator;
		// Only the first bone segment is rebound, and other segments keep their inspector bones.
		// If a name is not found, the bone becomes null.
		this.boneSegments[0].bone = this.SearchHierarchyForBone(_animator.transform, "Character_Spine");
		this.headSegment.bone = this.SearchHierarchyForBone(_animator.transform, "Character_Neck");
	}

	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		if (current.name == name)
		{
			return current;
		}
		for (int i = 0; i < current.childCount; i++)
		{
			Transform found = this.SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public Animator getAnimator()
	{
		return this.animator;
	}
}
