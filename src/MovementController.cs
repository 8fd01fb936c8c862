/*
 * Moves the player's rigidbody from input given by SetInput, turns the body toward the camera's
 * yaw and manages sprinting and stamina. Each Update runs playerControl, which ends a run when
 * canRun fails, drains or refills Energy, applies keyboard running in the editor, moves the body
 * and sets the motor's speed multiplier from aim and run state. Damage, death and revival are
 * passed to GamePlayer, WeaponManager and CharacterAnimator. On touch screens, a double tap on the
 * right half of the screen starts a run.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MovementController : MonoBehaviour
{
    [AdvancedInspector.Group("Other Info",0)]
    public GameObject meleeTrigger;
    // Animation
    private ObscuredVector3 velocity;

    // Player Movement Stats
    [AdvancedInspector.Group("Other Info",0)]
    public ObscuredBool isRunning=false;
    [AdvancedInspector.Group("Other Info",0)]
    public ObscuredFloat rotateSpeed = 10.0f;

    //player energy
    [AdvancedInspector.Group("Energy",1)]
    public ObscuredFloat MaxEnergy=100;
    [AdvancedInspector.Group("Energy",1)]
    public ObscuredFloat Energy=100;
    [AdvancedInspector.Group("Energy",1)]
    public ObscuredFloat energyIncreaseAmount = 5;
    [AdvancedInspector.Group("Energy",1)]
    public ObscuredFloat energyReduceRate = 5;


    [AdvancedInspector.Group("Health Info",2)]
    public ObscuredBool isDead = false;

    // Private Stuff
    private ObscuredFloat ownerInputVelX = 0.0f;
    private ObscuredFloat ownerInputVelZ = 0.0f;
    private CameraManager camControl;
    private CharacterMotor motor;
    private WeaponManager wepManager;
    private GamePlayer _gmPlayer;

    private Transform cam;
    private Transform myTransform;
    private Rigidbody _rigidBody;
    private CharacterAnimator charAnimator;

    //DoubleTap Run
    private ObscuredFloat tapCancelTime = 0;
    private ObscuredInt tapCount = 0;

    private ObscuredFloat runEndTime = 0;




    void Awake()
    {
        charAnimator = GetComponent<CharacterAnimator>();
        wepManager = GetComponent<WeaponManager>();
        myTransform = transform;
    }

    void Start()
    {
        motor = GetComponent<CharacterMotor>();

        cam = Camera.main.transform;
        camControl = cam.GetComponent<CameraManager>();

        // GamePlayer must sit on this object's parent.
        _gmPlayer = myTransform.parent.GetComponent<GamePlayer>();
        _rigidBody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        playerControl();
    }

    void LateUpdate()
    {

        float camY = cam.eulerAngles.y;
        // Only the yaw follows the camera; each frame covers deltaTime * rotateSpeed of the
        // remaining turn, about 0.17 at 60 fps with the default 10.
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(myTransform.rotation.eulerAngles.x, camY, myTransform.rotation.eulerAngles.z), Time.deltaTime * rotateSpeed);

    }

    

    void playerControl()
    {
        if (isDead)
        {
            return;
        }

        velocity = Vector3.zero;
        // The input is used directly as a world-space velocity, not rotated by the body's facing.
        velocity = new Vector3(ownerInputVelX, 0, ownerInputVelZ);

        // Checked before EnergyControl so a failed run ends, and runEndTime is stamped, in the
        // same frame.
        if (isRunning&&!canRun())
        {
          EndRun();
        }

        EnergyControl();
        RunControl();

        _rigidBody.MovePosition(_rigidBody.position + velocity * Time.deltaTime);

      if (camControl != null)
        {
            // Aiming wins over running: 0.36 when aiming, 1 when running, otherwise 0.7333 for
            // walking.
            motor.movementMultiplier = camControl.isAiming() ? 0.36f : isRunning ? 1f : 0.7333f;
        }
        
    }

   
    public void SetInput(float velX, float velZ)
    {
        ownerInputVelX = velX;
        ownerInputVelZ = velZ;
        charAnimator.SetInput(velX, velZ);
    }

    public void takeDamage(int amount)
    {
        _gmPlayer.applyDamage(amount);
    }

    public void Die()
    {
        isDead = true;
        GetComponent<WeaponManager>().canFireGun = false;
        charAnimator.Die();
    }

    public void Revive()
    {
        isDead = false;
        GetComponent<WeaponManager>().canFireGun = true;
        charAnimator.Revive();
    }

    private void EnergyControl()
    {
        if(isRunning)
        {
            // At the default rate of 5 per second, a full 100 Energy lasts 20 seconds of running.
            Energy -= energyReduceRate * Time.deltaTime;
        }
        else if (Energy<MaxEnergy)
        {
            //increase stamina
            if (Time.time > runEndTime + 2)
            {
                // Refill starts only 2 seconds after the last EndRun; at the default 5 per second,
                // empty to full takes 20 seconds.
                Energy += energyIncreaseAmount * Time.deltaTime;
            }
            
        }

        // Clamping keeps Energy within 0 to MaxEnergy, which lets atMaxEnergy compare exactly.
        Energy = Mathf.Clamp(Energy, 0, MaxEnergy);
        _gmPlayer.setEnergy();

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
        Energy=MaxEnergy;
    }

    public bool atMaxEnergy()
    {
        // Exact float equality holds because the clamp and maimizeStamina assign MaxEnergy itself.
        return Energy == MaxEnergy;
    }

    //  Running controls

    private void RunControl()
    {

        //  keyboard
        if (Application.isEditor)
        {
            // Only in the editor does Left Shift drive running each frame; elsewhere runs start
            // only through OnTap.
            if (canRun())
            {
                isRunning = Input.GetKey(KeyCode.LeftShift);
                if (isRunning)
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


        void StartRun()
        {
            if (canRun())
            {
                isRunning = true;
                camControl.startRun();
            }
        }

        void EndRun()
        {
            isRunning = false;
            camControl.endRun();
            // Stamps the end time that EnergyControl waits 2 seconds past before refilling.
            runEndTime = Time.time;
        }

        void DoubleTap()
        {
            StartRun();
        }

        bool canRun()
        {
            var velocity = new Vector3(ownerInputVelX, 0, ownerInputVelZ);

            if (isRunning)
            {
            // Hysteresis: starting a run needs Energy above 20, but keeping one needs only above
            // 5. The dot product needs input mostly along the body's forward with strength over 4,
            // so a straight-forward input of 5 passes and a sideways one fails.
            return Vector3.Dot(myTransform.forward, velocity) > 4f && !camControl.isAiming() && Energy > 5&&!isDead;
            }
            else
            {
              return  Vector3.Dot(myTransform.forward, velocity) > 4f && !camControl.isAiming() && Energy > 20 && !isDead;
            }
        }

        public void OnTap(TapGesture gesture)
        {
            // check if the input is on the left or right side of the screen
            if (gesture.Position.x > Screen.width / 2)
            {

                // Only taps on the right half of the screen count toward a double tap.
                tapCount++;

            if (tapCount > 1)
            {
                // A second tap within 0.5 seconds starts a run; a late second tap becomes the new
                // first tap and opens a fresh window.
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
