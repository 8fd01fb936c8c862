/*
 * Mouse orbit camera that follows whatever object is tagged Player. LateUpdate accumulates yaw h
 * and pitch v from the mouse and slerps a smoothed rotation toward them. It places the camera at a
 * rotated offset from the target, then sphere-casts from the pivot to pull it in front of
 * colliders. Start seeds both angles from the transform's current rotation.
 */
using UnityEngine;

public class ThirdPersonCam : MonoBehaviour
{
	public Transform aimPoint;

	private Transform cameraTransform;

	public LayerMask collisionLayers;

	public float collisionOffset = 0.3f;

	public float distance = 2.5f;

	public float height = 1.75f;

	private float h;

	public float horizontalRotationSpeed = 250f;

	public bool invertPlayerAim;

	public float maxVerticalAngle = 60f;

	public float minVerticalAngle = -60f;

	public float offset = 0.65f;

	private Vector3 newPosition;

	private Quaternion newRotation;

	public bool rotatePlayerWithCamera = true;

	public float rotationDampening = 0.75f;

	private Quaternion smoothRotation;

	private float v;

	public float verticalRotationSpeed = 150f;

	public Transform viewTarget;

	private void CheckSphere()
	{
		RaycastHit raycastHit;
		Vector3 pivot = this.viewTarget.position;
		pivot.x += this.offset;
		pivot.y += this.height;
		Vector3 direction = (this.newPosition - pivot).normalized;
		// A 0.3-radius cast out to distance. On a hit, the camera sits collisionOffset along the
		// surface normal from the hit point. The pivot shifts by offset along world x, not the
		// rotated right axis.
		if (Physics.SphereCast(pivot, 0.3f, direction, out raycastHit, this.distance, this.collisionLayers))
		{
			this.newPosition = raycastHit.point + raycastHit.normal * this.collisionOffset;
		}
	}

	private float ClampAngle(float angle, float min, float max)
	{
		// Wraps by one turn at most before clamping, so -400 becomes -40. For h, the ±360 clamp
		// has no effect after the wrap, so 365 becomes 5.
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	private void Initialize()
	{
		this.h = base.transform.eulerAngles.y;
		this.v = base.transform.eulerAngles.x;
		this.cameraTransform = base.transform;
		this.NullErrorCheck();
	}

	/// <summary>
	/// Runs once per frame, so each frame's mouse delta is applied once, scaled by the frame time.
	/// </summary>
	private void LateUpdate()
	{
		if (this.viewTarget != null)
		{
			this.h += Input.GetAxis("Mouse X") * (this.horizontalRotationSpeed * Time.deltaTime);
			this.v -= Input.GetAxis("Mouse Y") * (this.verticalRotationSpeed * Time.deltaTime);
			this.h = this.ClampAngle(this.h, -360f, 360f);
			this.v = this.ClampAngle(this.v, this.minVerticalAngle, this.maxVerticalAngle);
			this.newRotation = Quaternion.Euler(this.v, this.h, 0f);
			// rotationDampening 0.75 gives speed 133.3. TimeSignature then returns about 0.15, the
			// slerp fraction per frame.
			this.smoothRotation = Quaternion.Slerp(this.smoothRotation, this.newRotation, this.TimeSignature(1f / this.rotationDampening * 100f));
			this.newPosition = this.viewTarget.position;
			this.newPosition += this.smoothRotation * new Vector3(this.offset, this.height, -this.distance);
			this.CheckSphere();
			// Roll is zeroed on the stored rotation after the position is computed, so the next
			// slerp starts without roll.
			this.smoothRotation.eulerAngles = new Vector3(this.smoothRotation.eulerAngles.x, this.smoothRotation.eulerAngles.y, 0f);
			this.cameraTransform.position = this.newPosition;
			this.cameraTransform.rotation = this.smoothRotation;
		}
		else
		{
			// Keeps searching for the Player tag every frame until a target is found.
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player)
			{
				this.viewTarget = player.transform;
			}
		}
	}

	private void NullErrorCheck()
	{
	}

	private void Start()
	{
		this.Initialize();
	}

	private float TimeSignature(float speed)
	{
		// Logistic curve of speed: speed 0 gives 1/81, about 0.012, and the value approaches 1 as
		// speed grows.
		return 1f / (1f + 80f * Mathf.Exp(-speed * 0.02f));
	}
}
