/*
 * Third-person orbit camera built on PlayerCamera that turns touch or mouse input into yaw x and
 * pitch around followTarget. Update tells the SmartCrosshair whether the screen centre hits the
 * enemy layer, and in the editor it advances V_LookAngle from the mouse. LateUpdate then merges
 * input into x and y when timeScale is above 0.1. It eases the pivot and offset toward the aiming,
 * running or normal preset, lerps the FOV and writes the transform. Static helpers give throw and
 * aim directions from the main camera centre. They use the bullet layers copied in Awake and the
 * player found by tag in Start.
 */
using UnityEngine;

public class CameraController : PlayerCamera
{
	private float mouseX;

	private float mouseY;

	private SmartCrosshair crossHair;

	/// <summary>
	/// Found by the Player tag in Start; getAimDirection measures from its position.
	/// </summary>
	public static Transform playerTransform;

	public LayerMask collisionLayers;

	public LayerMask bulletLayers;

	public LayerMask enemyLayer;

	/// <summary>
	/// Static copy of bulletLayers, set in Awake, so the static direction helpers can raycast
	/// without an instance.
	/// </summary>
	public static LayerMask layers;

	public float mouseXSens = 1f;

	public float mouseYSens = 1f;

	public float aimMouseXSens = 5f;

	public float aimMouseYSens = 5f;

	public float V_LookAngle;

	public float V_LookAngleThreshold = 45f;

	public float distFromCamSpot = 1f;

	public float detectionRadius = 1f;

	public MovementController _controller;

	private bool _isAming;

	private Vector2 aimVector;

	private RaycastHit aimHit;

	private Camera _cam;

	private void Awake()
	{
		CameraController.layers = this.bulletLayers;
	}

	private void Start()
	{
		CameraController.playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		this.crossHair = base.GetComponent<SmartCrosshair>();
		this._cam = base.GetComponent<Camera>();
	}

	public void Update()
	{
		this.crossHair.isAimingAtEnemy(this.aimingAtZombie());
		if (Application.isEditor)
		{
			this.mouseX = Input.GetAxis("Mouse X");
			this.mouseY = Input.GetAxis("Mouse Y");
			// Moving the mouse up lowers V_LookAngle. The result is held within plus or minus
			// V_LookAngleThreshold, for example -45 to 45.
			this.V_LookAngle -= this.mouseY * this.mouseYSens;
			this.V_LookAngle = Mathf.Clamp(this.V_LookAngle, -this.V_LookAngleThreshold, this.V_LookAngleThreshold);
		}
	}

	private void LateUpdate()
	{
		// At a timeScale of 0.1 or below, for example while paused, rotation, offsets and FOV stay
		// where they are.
		if (Time.timeScale > 0.1f)
		{
			this.HandleRotationMovement();
		}
	}

	public bool isAiming()
	{
		return this._isAming;
	}

	public void EnableAim()
	{
		this._isAming = true;
	}

	public void DisbaleAim()
	{
		this._isAming = false;
	}

	public bool aimingAtZombie()
	{
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		// Casts 70 units from the viewport centre against enemyLayer only; only whether something
		// was hit matters.
		return Physics.Raycast(ray, 70f, this.enemyLayer);
	}

	public static Vector3 getThrowDirection()
	{
		RaycastHit raycastHit;
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		// Both branches return the same centre-ray direction. The raycast only picks the debug ray
		// colour: green on a hit within 70 units, red otherwise.
		if (Physics.Raycast(ray, out raycastHit, 70f, CameraController.layers))
		{
			Debug.DrawRay(ray.origin, ray.direction * 70f, Color.green);
			return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)).direction;
		}
		Debug.DrawRay(ray.origin, ray.direction * 70f, Color.red);
		return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)).direction;
	}

	public static Vector3 getAimDirection()
	{
		RaycastHit raycastHit;
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		if (Physics.Raycast(ray, out raycastHit, 70f, CameraController.layers))
		{
			Debug.DrawRay(ray.origin, ray.direction * 70f, Color.green);
			// Hits 4 units away or nearer return the raw camera ray. Farther hits return the
			// normalized vector from the player to the hit point, so a hit 10 units out aims the
			// player at exactly what the crosshair covers.
			if (raycastHit.distance > 4f)
			{
				return (raycastHit.point - CameraController.playerTransform.position).normalized;
			}
			return ray.direction;
		}
		else
		{
			Debug.DrawRay(ray.origin, ray.direction * 70f, Color.red);
			return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)).direction;
		}
	}

	private void HandleRotationMovement()
	{
		if (this.canControl)
		{
			if (!Application.isEditor)
			{
				this.x += TouchControlsKit.TCKInput.GetAxis("TouchPad", "Horizontal") * this.mouseXSens;
				this.y -= TouchControlsKit.TCKInput.GetAxis("TouchPad", "Vertical") * this.mouseYSens;
				// The shoot pad also turns the view, with its own sensitivity. The assignment
				// stores each scaled value in aimVector as it is added.
				this.x += (this.aimVector.x = TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Horizontal") * this.aimMouseXSens);
				this.y -= (this.aimVector.y = TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Vertical") * this.aimMouseYSens);
				// On device, pitch is taken from the accumulated y and clamped. Writing it back
				// into y below keeps y itself within the threshold.
				this.V_LookAngle = this.y;
				this.V_LookAngle = Mathf.Clamp(this.V_LookAngle, -this.V_LookAngleThreshold, this.V_LookAngleThreshold);
			}
			else
			{
				this.x += this.mouseX * this.mouseXSens;
				this.y -= this.mouseY * this.mouseYSens;
				// In the editor, aiming lasts only while the right mouse button is held.
				if (Input.GetMouseButton(1))
				{
					this._isAming = true;
				}
				else
				{
					this._isAming = false;
				}
			}
			// In the editor V_LookAngle is advanced in Update, so the y change above is
			// replaced here.
			this.y = this.V_LookAngle;
			// Pivot and offset move at a fixed speed_offsetChange units per second toward the
			// aiming preset, else running, else normal. Aiming takes precedence over running.
			this.cameraRotationPoint_current = Vector3.MoveTowards(this.cameraRotationPoint_current, (!this._isAming) ? ((!this.isRunning()) ? this.cameraRotationPoint_normal : this.cameraRotationPoint_running) : this.cameraRotationPoint_aiming, Time.deltaTime * this.speed_offsetChange);
			this.cameraPositionOffset_current = Vector3.MoveTowards(this.cameraPositionOffset_current, (!this._isAming) ? ((!this.isRunning()) ? this.camera_PositionOffset_normal : this.camera_PositionOffset_running) : this.camera_PositionOffset_aiming, Time.deltaTime * this.speed_offsetChange);
			// FOV eases toward runningFOV while running and toward defaultFOV otherwise; aiming
			// does not change FOV here.
			this._cam.fieldOfView = Mathf.Lerp(this._cam.fieldOfView, (!this.isRunning()) ? this.defaultFOV : this.runningFOV, Time.deltaTime * 5f);
			this.cRotation = Quaternion.Euler(this.y, this.x, 0f);
			this.cPosition = this.CalculateCameraPosition(this.cameraRotationPoint_current, this.cameraPositionOffset_current, this.cRotation);
			base.transform.position = this.cPosition;
			base.transform.rotation = this.cRotation;
		}
	}

	private bool isRunning()
	{
		// Reads the running state from _controller, which must be assigned for LateUpdate to run
		// without error.
		return (bool)this._controller.isRunning;
	}
}
