/*
 * Drives an Animator's right hand toward a given Transform by inverse kinematics. SetUP stores the
 * target and turns IK on. OnAnimatorIK then pins position and rotation at full weight. Once the
 * target is null, it zeroes both weights and leaves IK off until SetUP is called again.
 */
using UnityEngine;

public class AnimationIK : MonoBehaviour
{
	public Transform rightHandPos;

	public bool useIk;

	private Animator animator;

	private void Start()
	{
		this.animator = base.GetComponent<Animator>();
	}

	public void SetUP(Transform _localhand)
	{
		this.rightHandPos = null;
		this.rightHandPos = _localhand;
		this.useIk = true;
	}

	private void OnAnimatorIK()
	{
		if (!this.useIk)
		{
			return;
		}
		if (this.rightHandPos != null)
		{
			this.animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
			this.animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
			this.animator.SetIKPosition(AvatarIKGoal.RightHand, this.rightHandPos.position);
			this.animator.SetIKRotation(AvatarIKGoal.RightHand, this.rightHandPos.rotation);
		}
		else
		{
			this.useIk = false;
			this.animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
			this.animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0f);
		}
	}

	/// <summary>
	/// Depth-first pre-order search. A node is tested before its children, so the first match in
	/// child order wins. Returns null if no node in the subtree has the name.
	/// </summary>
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
}
