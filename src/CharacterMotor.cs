/*
 * Turns player input into motor values each frame. Axis or joystick input becomes a
 * camera-relative direction, projected onto the surface and expressed in the player's local space,
 * and the stored desired velocity is forwarded to whichever movement controller sits on the same
 * object. Update does nothing while time is paused or no main camera exists. UpdateFacingDirection
 * turns the transform toward a blend of movement and facing directions, with the turn per frame
 * capped.
 */
using UnityEngine;
using AdvancedInspector;

[AddComponentMenu("After Us/Character Motor")]
public class CharacterMotor : Motor {
	float touchDuration = 0;
	Touch touch;
	private MovementController platformer;
	private MP_MovementController MP_platformer;

	[Group("Movemet Values")]
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat maxRotationSpeed = 270.0f;
	[Group("Movemet Values")]
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat movementMultiplier = 1f;


	/// <summary>
	/// Caches both controllers; when both exist, UpdateVelocity uses the single-player one.
	/// </summary>
	void Awake() {
		platformer = GetComponent<MovementController>();
		MP_platformer = GetComponent<MP_MovementController>();
	}

	void UpdateFacingDirection() {
        // The facing vector's length weights the two directions: a unit facing vector gives blend
        // 1 and ignores movement, while a zero facing vector uses only the movement direction,
        // converted to world space by the current rotation.
        float blend = desiredFacingDirection.magnitude;
        Vector3 targetFacingDir = transform.rotation * desiredMovementDirection * (1 - blend) + desiredFacingDirection * blend;
        targetFacingDir = Util.ProjectOntoPlane(targetFacingDir, transform.up);
		targetFacingDir = alignCorrection * targetFacingDir;
		
		// A squared length of 0.01 is a length of 0.1. Below that the target is too short to
		// define a look direction, so the rotation is left as is.
		if (targetFacingDir.sqrMagnitude > 0.01f) {
			// The step is capped by maxRotationSpeed times deltaTime; at 270 and 60 frames per
			// second that is 4.5 per frame.
			Vector3 newForward = Util.ConstantSlerp(transform.forward, targetFacingDir, maxRotationSpeed * Time.deltaTime);
			newForward = Util.ProjectOntoPlane(newForward, transform.up);

			Quaternion newRotation = new Quaternion();
            newRotation.SetLookRotation(newForward, transform.up);
            transform.rotation = newRotation;
		}
    }

	void UpdateVelocity(){
		if (platformer != null){
			// Only the x and z components are forwarded; y is dropped.
			platformer.SetInput(desiredVelocity.x,desiredVelocity.z);
		} else if (MP_platformer != null) {
			MP_platformer.SetInput(desiredVelocity.x,desiredVelocity.z);
		}
	}

	void UpdateMovement(){
		Vector3 input;

		// buat android 
		if (Application.isEditor){
			input = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
		} else {
			input = new Vector3(TouchControlsKit.TCKInput.GetAxis("Left Joystick", "Horizontal"), TouchControlsKit.TCKInput.GetAxis("Left Joystick", "Vertical"), 0);
		}

		// Clamping to length 1 keeps diagonal input from exceeding full speed, for example (1, 1)
		// becomes about (0.707, 0.707).
		if (input.magnitude > 1) {
			input = input.normalized;
		}

		// Scale with square function to make controls more precise near center
		// while still maintaining maximum speed
		input = input.normalized * Mathf.Pow(input.magnitude, 2);
		// Input is built in the camera's x/y plane and rotated into world space by the camera's
		// orientation.
		input = Camera.main.transform.rotation * input;
		
		// Project the input onto the planet's surface
		Quaternion Q = Quaternion.FromToRotation(Camera.main.transform.forward * -1, transform.up);
		input                     = Q * input;
		
		// Rotate the input relative to where the player is standing
		input = Quaternion.Inverse(transform.rotation) * input;

		// Scale by a movement multiplier, for debugging
		input *= movementMultiplier;

		// Stored in the player's local space.
		desiredMovementDirection = input;
	}

	void Update () {
		if (Time.deltaTime == 0f || Time.timeScale == 0f)
			return;
		if (Camera.main == null)
			return;

		// UpdateVelocity runs before UpdateMovement, so it forwards the desired velocity as it
		// stood before this frame's movement direction is set.
		desiredFacingDirection = Camera.main.transform.forward;
			UpdateVelocity();
			UpdateMovement();
	}
}
