/*
 * Moves the locally owned player's character on each physics step and decides when it jumps,
 * falls, slides and runs. SetInput stores the owner's input, and MovementCrontrol turns it into a
 * move vector, adds gravity and moves the CharacterController; the collision flags from that move
 * set the grounded state read on the next step. Running is allowed by canRun, which checks forward
 * input, energy and camera state, and is stopped by EndRun, which stamps runEndTime. EnergyControl
 * reads runEndTime to wait one second before stamina refills. isEnabled and isDead gate all of
 * this, and the enable, disable, die and revive methods also switch the weapon manager's firing
 * flag.
 */
using UnityEngine;
using Photon;
using TouchControlsKit;
using AdvancedInspector;
using CodeStage.AntiCheat.ObscuredTypes;
public class MP_MovementController : Photon.MonoBehaviour
{
	[GroupAttribute("Other Info")]
	public GameObject meleeTrigger;
	[GroupAttribute("Other Info")]
	public Transform cam;
	[GroupAttribute("Other Info")]
	public ObscuredBool isRunning = false;
	[GroupAttribute("Other Info")]
	public ObscuredFloat rotateSpeed = 10;
	[GroupAttribute("Other Info")]
	public bool isEnabled = true;
	private Vector3 inputVelocity;
	public Vector3 moveDirection;
	private CameraManager camControl;
	private CharacterMotor motor;
	private MP_WeaponManager wepManager;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat MaxEnergy = 100;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat mobility=0.0f;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat aimMobility = 0.36f;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat Energy = 100;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat energyIncreaseAmount = 5;
	[GroupAttribute("Energy",1)]
	public ObscuredFloat energyReduceRate = 5;
	private Transform myTransform;
	private Rigidbody _rigidBody;
	private MP_CharacterAnimator charAnimator;
	private Vector2 _velocity;
	[GroupAttribute("Health Info",2)]
	public ObscuredBool isDead = false;
	/// <summary>
	/// Last input given to SetInput; movement, canRun and currVelocity all read these values
	/// instead of polling input.
	/// </summary>
	private ObscuredFloat ownerInputVelX = 0.0f;
	private ObscuredFloat ownerInputVelZ = 0.0f;
	//----movement Info
	[GroupAttribute("Movement Info",3)]
	public float jumpSpeed = 8.0f;
	[GroupAttribute("Movement Info")]
	public float gravity = 20.0f;
	[GroupAttribute("Movement Info")]
	public bool slideWhenOverSlopeLimit;
	[GroupAttribute("Movement Info")]
	public float slideSpeed = 12.0f;
	[GroupAttribute("Movement Info")]
	public float antiBumpFactor = .75f;
	[GroupAttribute("Movement Info")]
	public int antiBunnyHopFactor = 1;
	[GroupAttribute("Movement Info")]
	public bool falling;
	[GroupAttribute("Movement Info")]
	public bool jumping;
	/// <summary>
	/// Ungrounded physics steps allowed before the fall state; with 1 and fallTimer at 0, the
	/// counter goes 0 to 1 to 2, so the third airborne step (2 &gt; 1) starts the fall.
	/// </summary>
	[GroupAttribute("Movement Info")]
	public int fallinTimeFactor = 1;
	private bool grounded;
	private CharacterController controller;
	private Vector3 contactPoint;
	private RaycastHit hit;
	private float slideLimit;
    private float rayDistance;
    private int jumpTimer;
    private int fallTimer;
    private bool shouldJump;
    
    //--------------- Running ------------
    private ObscuredFloat tapCancelTime = 0.0f;
    private ObscuredFloat runEndTime = 0.0f;
    private ObscuredInt tapCount = 0;
    void Awake ()
    {
        charAnimator = GetComponent<MP_CharacterAnimator>();
        wepManager = GetComponent<MP_WeaponManager>();
        myTransform = transform;
    }
	void Start()
	{
		controller = GetComponent<CharacterController>();
        motor = GetComponent<CharacterMotor>();
        camControl = cam.GetComponent<CameraManager>();
		_rigidBody = GetComponent<Rigidbody>();
        // Reaches from the controller's centre to just past its bottom; for example, height 2 and
        // radius 0.5 give 1.5.
        rayDistance = controller.height * .5f + controller.radius;
        // Ground steeper than this counts as sliding, so a slopeLimit of 45 makes anything over
        // 44.9 degrees slide.
        slideLimit = controller.slopeLimit - .1f;
        // Starting at the limit lets the first jump happen without waiting.
        jumpTimer = antiBunnyHopFactor;
	}
    void FixedUpdate()
    {
        MovementCrontrol();
    }
	void LateUpdate()
	{
        if(isDead || !isEnabled) 
			return;
		float camYaw = cam.eulerAngles.y; 	
		// Only the yaw follows the camera, and pitch and roll are kept; at 60 fps and rotateSpeed
		// 10, each frame closes about 0.16 of the remaining angle.
		myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(myTransform.rotation.eulerAngles.x, camYaw, myTransform.rotation.eulerAngles.z),Time.deltaTime * rotateSpeed);
	}
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Used as the origin of the fallback ground ray when the ray from the body's centre finds
        // nothing.
        contactPoint = hit.point;
    }
    public bool inAir()
    {
        return (jumping || falling);
    }
    void MovementCrontrol()
    {
        // Only the owner simulates; proxies are placed by network sync.
        if(!photonView.isMine) return;
        if (!isDead && isEnabled)
        {
            if (grounded)
            {
                //This if statement isn't necessary in most cases since it would be rare for a slope to form that would trigger
                //the extra handling below.  However, in the case a slope did form with a controller.height or controller.radius
                //greater than 1 then we couldn't be sure that this would ever be triggered.  Therefore we have handling of 
                //the sliging factor with slopes.
                bool sliding = false;
                if (Physics.Raycast(myTransform.position, -Vector3.up, out hit, rayDistance))
                {
                    if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit)
                    {
                        sliding = true;
                    }
                }
                else
                {
                    // The fallback ray starts one unit above the last contact and has no length
                    // limit.
                    Physics.Raycast(contactPoint + Vector3.up, -Vector3.up, out hit);
                    if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit)
                    {
                        sliding = true;
                    }
                }

                if(falling)
                {
                   falling = false;
                   charAnimator.Land();
                   fallTimer = 0;
                }
                
                if(jumping)
                {
                    jumping = false;
                    charAnimator.Land();
                    fallTimer = 0;
                }

                if (sliding && slideWhenOverSlopeLimit)
                {
                    Vector3 hitNormal = hit.normal;
                    // Flipping the normal's y and then orthonormalizing gives a direction along
                    // the surface that points downhill, and this is then scaled to slideSpeed.
                    moveDirection = new Vector3(hitNormal.x, -hitNormal.y, hitNormal.z);
                    Vector3.OrthoNormalize(ref hitNormal, ref moveDirection);
                    moveDirection *= slideSpeed;
                }
                else
                {
                    // Grounded steps reset y to 0, so the gravity step below only pushes down a
                    // little and keeps Move reporting contact below.
                    moveDirection = new Vector3(ownerInputVelX, 0, ownerInputVelZ);
                    EnergyControl();
                    RunControl();
                    //velocity control for running ani
                    if(isRunning && !canRun())
                    {
                        EndRun();
                    }
                }
                
                // Each grounded frame without a press counts up jumpTimer; a press jumps once the
                // counter has reached antiBunnyHopFactor, so after landing the player must stand
                // that many frames before the next jump.
                if(!(Input.GetButtonDown("Jump") || TCKInput.GetButtonDown("Jump")))
                {
                    jumpTimer++;
                }
                else if(jumpTimer >= antiBunnyHopFactor) 
                {
                    // In the air, moveDirection is not rebuilt, so horizontal speed carries over
                    // and gravity lowers y; with jumpSpeed 8, gravity 20 and 0.02 s steps, y drops
                    // 0.4 a step and peaks after about 20 steps.
                    moveDirection.y = jumpSpeed;
                    jumpTimer = 0;
                    jumping = true;
                    EndRun();
                    charAnimator.Jump();
                }
            }
            else
            {
                // A jump is already airborne, so only walking off an edge can start a fall.
                if(!falling && !jumping)
                {
                   if(fallTimer > fallinTimeFactor)
                   {
                       falling = true;
                       EndRun();
                       charAnimator.Fall();
                       fallTimer = 0;
                   }
                   else
                   {
                       fallTimer++;
                   }
                }
            }

            if(camControl != null)
            {
                // Aiming gives 0.36 plus aimMobility (0.72 by default), running gives 1.0 and
                // walking gives 0.75; the result is then scaled by mobility, so with mobility 1.2
                // running gives 1.2.
                motor.movementMultiplier = camControl.isAiming()?0.36f+aimMobility:(isRunning) ? 1.0f:0.75f;  
                motor.movementMultiplier *= mobility;
            }  
        }
        else
        {
            // Dead or disabled players lose horizontal motion but keep falling.
            moveDirection = new Vector3(0, moveDirection.y, 0);
        }
        moveDirection.y -= gravity * Time.deltaTime  ;
        // Grounded state for the next step comes only from this move's Below collision flag.
        grounded = (controller.Move(moveDirection * Time.deltaTime) & CollisionFlags.Below) != 0;
    }
    /// <summary>
    /// Rigidbody variant of the input path: it moves the body straight by the stored input instead
    /// of through the CharacterController.
    /// </summary>
    void playerControl()
    {
        if (isDead || !isEnabled) return;
        inputVelocity = Vector3.zero;
        _velocity = Vector2.zero;

        inputVelocity = new Vector3(ownerInputVelX, 0, ownerInputVelZ);
        _velocity = new Vector2(ownerInputVelX, ownerInputVelZ);
        //velocity control for running ani
        if(isRunning && !canRun())
        {
            EndRun();
        }
        EnergyControl();
        RunControl();
        _rigidBody.MovePosition(_rigidBody.position + inputVelocity * Time.deltaTime);

		if(camControl != null)
		{
            motor.movementMultiplier = camControl.isAiming()?0.36f+aimMobility:(isRunning) ? 1.0f:0.75f;  
            motor.movementMultiplier *= mobility;
		}
    }
	/// <summary>
	/// While disabled, the animator gets zero input, but the stored input is left as it was.
	/// </summary>
	public void SetInput(float velX,float velZ)
	{
		if (!isEnabled)
		{
			charAnimator.SetInput(0, 0);
			return;
		}
		ownerInputVelX = velX;
        ownerInputVelZ = velZ;
		charAnimator.SetInput(velX,velZ);
	}
	public void takeDamage(int amount)
	{
	}

	public void DisablePlayer()
	{
		GetComponent<MP_WeaponManager>().canFireGun = false;
		isEnabled = false;
	}
	public void DisablePlayerControl()
	{
		GetComponent<MP_WeaponManager>().canFireGun = false;
		isEnabled = false;
	}
    public void EnablePlayerControl()
    {
		GetComponent<MP_WeaponManager>().canFireGun = true;
        isEnabled = true;
    }
	public void Die()
	{
		isDead = true;
        GetComponent<MP_WeaponManager>().canFireGun = false;
		charAnimator.Die();
	}
	public void Revive()
	{
		isDead = false;
        GetComponent<MP_WeaponManager>().canFireGun = true;
		charAnimator.Revive();
	}

	public Vector3 currVelocity()
	{
        return new Vector3(ownerInputVelX, 0, ownerInputVelZ);
	}

	public void UpdateMobility(float _amount)
	{
		mobility = _amount;
	}
	public void UpdateAimMobility(float _amount)
	{
		aimMobility = _amount;
	}
	/// <summary>
	/// Running drains energyReduceRate per second; resting refills only after one second has passed
	/// since EndRun. Draining from 100 at 5 per second reaches canRun's threshold of 5 after 19 s.
	/// The clamped fraction is pushed to the scene's stamina display.
	/// </summary>
	private void EnergyControl()
	{
		if(isRunning)
		{
			Energy -= energyReduceRate*Time.deltaTime;
		}
		else
		{
				if(Energy < MaxEnergy && Time.time > runEndTime+1)
			{
				Energy += energyIncreaseAmount*Time.deltaTime;
			}
		}
		Energy = Mathf.Clamp(Energy, 0, MaxEnergy);
		MP_SceneHelper.GetInstance().setStamina(Energy/MaxEnergy);
	}
	public void IncreaseMaxEnergy(int amount)
	{
			MaxEnergy += amount;	
	}
	public void IncreaseEnergyIncreaseAmount(float amount)
	{
			energyIncreaseAmount += amount;		
	}
	public void maimizeStamina()
	{
		Energy = MaxEnergy;
	}

	public bool atMaxEnergy()
	{
		// Exact comparison works because EnergyControl clamps Energy to exactly MaxEnergy at the
		// cap.
		return Energy == MaxEnergy;
	}
	private void RunControl()
	{
		// Shift-to-run only acts in the editor; elsewhere running starts through a double tap.
		if(Application.isEditor)
        {
            if (canRun())
            {
                isRunning = Input.GetKey(KeyCode.LeftShift);
                // The run camera mode is used only when the camera's shoot mode is off.
                if (isRunning && !camControl.isShootEnable())
                {
                    camControl.startRun();
                }
                else
                {
                    camControl.endRun();
                }
            }
            else
            {
                isRunning = false;
                camControl.endRun();
            }
        }
	}
	private void StartRun()
	{
        if(canRun())
        {
		    isRunning = true;
            camControl.startRun();
        }
	}
    public void EndRun()
    {
        isRunning = false;
        camControl.endRun();
        // Starts the one-second pause before energy refills.
        runEndTime = Time.time;
    }
	void DoubleTap()
	{
        StartRun();
	}
	/// <summary>
	/// Keeping a run is easier than starting one: starting needs more than 20 energy, keeping needs
	/// more than 5, and aiming cancels a run. Forward input must exceed 4; while aiming it only
	/// needs to exceed 4 times aimMobility to start, which is 1.44 with 0.36.
	/// </summary>
	private bool canRun()
	{
		Vector3 _velocity = new Vector3(ownerInputVelX, 0, ownerInputVelZ);
		if(isRunning)
		{
		    return (Vector3.Dot(myTransform.forward,_velocity)>4 && !camControl.isAiming() && !camControl.isShootEnable() && Energy > 5 && !isDead);
		}
		else
		{
			if(camControl.isAiming())
			{
				return ( Vector3.Dot(myTransform.forward,_velocity)>4*aimMobility && Energy > 20 && !isDead);
			}
			else
			{
				return (Vector3.Dot(myTransform.forward,_velocity)>4  && Energy > 20 && !isDead);
			}
		}
	}
	
	public bool isPlayerRunning()
	{
		return isRunning;
	}
	
	/// <summary>
	/// Only taps on the right half of the screen count. A second tap within 0.5 s of the first
	/// starts a run and resets the count; a later second tap counts as a new first tap and opens a
	/// new 0.5 s window.
	/// </summary>
	public void OnTap(  TapGesture gesture  )
	{
		if( gesture.Position.x > Screen.width/2 ){
			tapCount++;
			if( tapCount > 1 )
			{
				if (Time.time < tapCancelTime)
				{
					DoubleTap();
					tapCount = 0;
				}
				else
				{
					tapCount = 1;
					tapCancelTime = Time.time + 0.5f;	
				}	
			}
			else
			{
				tapCancelTime = Time.time + 0.5f;	
			}
		}
	}
}
