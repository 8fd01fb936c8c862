/*
 * Abstract base holding what CameraController reads and writes: pivot and offset presets for
 * normal, aiming and running, two FOVs, yaw x, pitch y, and the computed rotation and position.
 */
using UnityEngine;

public abstract class PlayerCamera : MonoBehaviour
{
	public Vector3 cameraRotationPoint_normal;

	public Vector3 cameraRotationPoint_aiming;

	public Vector3 cameraRotationPoint_running;

	public Vector3 camera_PositionOffset_normal;

	public Vector3 camera_PositionOffset_aiming;

	public Vector3 camera_PositionOffset_running;

	public float defaultFOV;

	public float runningFOV;

	[HideInInspector]
	public float x;

	[HideInInspector]
	public float y;

	[HideInInspector]
	public Quaternion cRotation;

	[HideInInspector]
	public Vector3 cPosition;

	[HideInInspector]
	public Vector3 cameraRotationPoint_current;

	[HideInInspector]
	public Vector3 cameraPositionOffset_current;

	public Transform followTarget;

	private Texture2D reticule;

	public bool canControl = true;

	public float reticuleSize = 15f;

	public float speed_offsetChange = 15f;

	private void Awake()
	{
	}

	public Vector3 CalculateCameraPosition(Vector3 _rotPoint, Vector3 _posOffset, Quaternion _rotation)
	{
		// Offset z is negated, so a positive z places the camera behind the target. For example,
		// offset (0, 0, 3) with no rotation gives target + (0, 0, -3) + pivot, with the pivot
		// added unrotated.
		return this.followTarget.position + _rotation * new Vector3(_posOffset.x, _posOffset.y, -_posOffset.z) + _rotPoint;
	}
}
