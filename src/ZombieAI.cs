/*
 * Drives one zombie. SetZombieInfo sets up health, skin, animator flags and the NavMeshAgent, and
 * sets initialize last so that Update can then run the chase, animation, attack and relocation
 * steps each frame in that order. Every animator parameter is written to two animators: the one on
 * this object and the one on the chosen skin child. Attack timing is read from the skin animator's
 * layer 1. Visible and NotVisible switch renderers, colliders and animators on or off, and Die
 * plays the death animation and passes the object back to SpawnManager three seconds later.
 */
using UnityEngine;
using System.Collections;

public class ZombieAI : MonoBehaviour {

    public enum MoveState
    {
        Idle,
        Walking
    }

    /// <summary>
    /// Speed the skin animator returns to after the one-second random burst in randomizeAnimation:
    /// 1 for most classes and 1.25 for runners.
    /// </summary>
    private float startAnimSpeed;
    /// <summary>
    /// When true, OnAnimatorMove sets the agent velocity from animation deltas and Update skips
    /// LookAtTarget. Only walkers with a walkType below 7 set it.
    /// </summary>
    private bool useRootMotion;

    private Rigidbody rigidBody;
    public ZombieType _zombieInfo = null;

    private NavMeshAgent agent;
    private Animator skinAnimator;
    private Animator animator;
    private bool isHit = false;
    private bool isDead = false;

    public bool randomSkin = true;

    /// <summary>
    /// Gates Update and OnAnimatorMove. It is set at the end of SetZombieInfo and cleared by
    /// DisableZombie.
    /// </summary>
    private bool initialize = false;

    /// <summary>
    /// Set by ProcessPosition while the zombie stays more than 25 units away. While it is true,
    /// GotoPlayer does not call agent.Resume.
    /// </summary>
    public bool canSwitchPosition = false;

    public float timeToChange = 0f;            // Time untill destination can be changed
    public float canSwitchTime = 0f;            // Wait some time before creating new position

    private HitType lastHitType;

    public float currSpeed;

    public MoveState moveState;                 // CURRENT STATE

    public bool inRange = false;

    public bool canFightWhenHit = false;

    public bool isAttacking = false;

    public float distanceFromTarget = 0f;
    
    public float nextHitTime;               // Controls HIT RATE

    public Transform Target;                        // Player TRANSFORM

    private void Start()
    {
        InitializeRigidBody();
    }

    /// <summary>
    /// Turns the animator's root-motion step into agent velocity, scaled by speed. For example,
    /// 0.02 units moved in a 0.02 s frame at speed 1.5 gives 1.5 units per second. Rotation turns
    /// toward the desired velocity by at most angularSpeed degrees per second.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (!initialize) return;
        if (!visible) return;
        if (!useRootMotion) return;
        if (moveState == MoveState.Walking && !isDead)
        {
            // deltaTime is zero when the time scale is zero, and the division below would then
            // fail.
            if (Time.deltaTime == 0)
                return;
            if (agent.isActiveAndEnabled)
                agent.velocity = animator.deltaPosition * _zombieInfo.speed / Time.deltaTime;

            // LookRotation needs a non-zero direction.
            if(agent.desiredVelocity != Vector3.zero)
            {
                Quaternion desiredRotation = Quaternion.LookRotation(agent.desiredVelocity);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, desiredRotation, agent.angularSpeed * Time.deltaTime);
            }

        }

    }

    private void Update()
    {
        if (isDead) return;
        if(initialize)
        {
            // GotoPlayer runs first because it refreshes distanceFromTarget and moveState, which
            // the later steps and NotVisible read.
            GotoPlayer();
            UpdateAnimation();
            ProcessAttack();
            ProcessPosition();
            if (!useRootMotion)
                LookAtTarget();
        }
    }

    /// <summary>
    /// With root motion the agent speed is left alone, because OnAnimatorMove writes the velocity
    /// directly. Resetting nextHitTime to 0 allows an attack as soon as the player is in range.
    /// </summary>
    private void InitializeAgent()
    {
        if (agent == null)
            agent = GetComponent<NavMeshAgent>();

        if (!agent.isActiveAndEnabled)
        agent.enabled = true;

        if (!useRootMotion)
            agent.speed = _zombieInfo.speed;

        nextHitTime = 0f;
    }

    /// <summary>
    /// The skin at index 7 is first activated as the default. If randomSkin is set, every skin is
    /// then deactivated, and either JuggZombie or a random skin is put first; Random.Range with
    /// ints excludes the upper bound, so the index runs from 1 to the last. Hit boxes are set up
    /// only against the random skin.
    /// </summary>
    private void InitializeSkin(bool Jugg)
    {
        animator = GetComponent<Animator>();

        ZombieSkins[7].transform.SetAsFirstSibling();
        ZombieSkins[7].SetActive(true);
        skinAnimator = ZombieSkins[7].GetComponent<Animator>();

        if (randomSkin)
        {
            for (int i = 0; i < ZombieSkins.Length; i++)
            {
                if (ZombieSkins[i].activeInHierarchy)
                    ZombieSkins[i].SetActive(false);
            }

            if (Jugg)
            {
                JuggZombie.transform.SetAsFirstSibling();
                skinAnimator = JuggZombie.GetComponent<Animator>();
            }
            else
            {
                int skin = Random.Range(1, ZombieSkins.Length);
                ZombieSkins[skin].transform.SetAsFirstSibling();
                ZombieSkins[skin].SetActive(true);
                skinAnimator = ZombieSkins[skin].GetComponent<Animator>();
                for (int j = 0; j < _hitBox.Length; j++)
                {
                    _hitBox[j].Setup(ZombieSkins[skin]);
                }
            }
        }
    }

    /// <summary>
    /// Kinematic with no gravity, so physics does not move the body; the agent and the animation
    /// do.
    /// </summary>
    private void InitializeRigidBody()
    {
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.isKinematic = true;
        rigidBody.useGravity = false;
    }

    /// <summary>
    /// Clears the per-life flags and turns back on the hit boxes and colliders that Die switched
    /// off, so the object can be set up again after a death.
    /// </summary>
    private void Init()
    {
        gameObject.SetActive(true);
        isHit = false;
        isDead = false;
        inRange = false;
        canSwitchPosition = false;
        GetComponent<Health>().dead = false;
        for (int i = 0; i < _hitBox.Length; i++)
        {
            _hitBox[i].EnableBox();
        }
        foreach (var box in GetComponents<BoxCollider>())
        {
            box.enabled = true;
        }
    }

    /// <summary>
    /// Clears all three locomotion bools on both animators so that a class left over from an
    /// earlier setup does not stay active.
    /// </summary>
    private void ZombieInit()
    {
        InitializeSkin(false);
        animator.applyRootMotion = false;
        skinAnimator.SetBool("Walker", false);
        animator.SetBool("Walker", false);
        skinAnimator.SetBool("Jogger", false);
        animator.SetBool("Jogger", false);
        skinAnimator.SetBool("Runner", false);
        animator.SetBool("Runner", false);
    }

    /// <summary>
    /// Same reset for the JuggZombie skin, which also has its own root motion turned off. Only
    /// Walker and Runner are cleared here.
    /// </summary>
    private void JuggInit()
    {
        InitializeSkin(true);
        animator.applyRootMotion = false;
        skinAnimator.applyRootMotion = false;
        skinAnimator.SetBool("Walker", false);
        animator.SetBool("Walker", false);
        skinAnimator.SetBool("Runner", false);
        animator.SetBool("Runner", false);
    }

    private void WalkerSetup()
    {
        ZombieInit();
        skinAnimator.SetBool("Walker", true);
        animator.SetBool("Walker", true);

        // walkType 7 and above move at the agent's speed, while lower types take their motion from
        // the animation; for example, walkType 3 uses root motion.
        if (_zombieInfo.walkType >= 7)
            useRootMotion = false;
        else
            useRootMotion = true;

        startAnimSpeed = 1f;

    }

    private void JoggerSetup()
    {
        ZombieInit();
        skinAnimator.SetBool("Jogger", true);
        animator.SetBool("Jogger", true);
        useRootMotion = false;
        startAnimSpeed = 1f;
    }

    private void RunnerSetup()
    {
        ZombieInit();
        skinAnimator.SetBool("Runner", true);
        animator.SetBool("Runner", true);
        useRootMotion = false;
        startAnimSpeed = 1.25f;
    }

    /// <summary>
    /// The Sprinter class gets the JuggZombie skin with the Walker flag and is never given a
    /// walkType.
    /// </summary>
    private void SprinterSetup()
    {
        JuggInit();
        skinAnimator.SetBool("Walker", true);
        animator.SetBool("Walker", true);
        useRootMotion = false;
        startAnimSpeed = 1f;
    }

    /// <summary>
    /// Must be called before Update does anything, because initialize is set only after Init,
    /// health, class setup and the agent are done. A null argument is logged and changes nothing.
    /// </summary>
    public void SetZombieInfo(ZombieType _info)
    {
        if (_info == null)
        {
            Debug.LogError("Info is NULL");
            return;
        }
        _zombieInfo = _info;
        Target = _info.playerTarget;
        currSpeed = _info.speed;
        Init();
        // Health and maxHealth both take healthPoint, so each setup starts at full health.
        GetComponent<Health>().health = GetComponent<Health>().maxHealth = _info.healthPoint;
        GetComponent<Health>().dead = false;
        switch (_info.zombieClass)
        {
            case ZombieClass.Walker:
                WalkerSetup();
                skinAnimator.SetInteger("walkType", _info.walkType);
                animator.SetInteger("walkType", _info.walkType);
                break;
            case ZombieClass.Jogger:
                JoggerSetup();
                skinAnimator.SetInteger("walkType", _info.walkType);
                animator.SetInteger("walkType", _info.walkType);
                break;
            case ZombieClass.Runner:
                RunnerSetup();
                skinAnimator.SetInteger("walkType", _info.walkType);
                animator.SetInteger("walkType", _info.walkType);
                break;
            case ZombieClass.Sprinter:
                SprinterSetup();
                break;
            default:
                break;
        }

        // Clearing both latches lets the next Visible or NotVisible call apply its change again.
        firstVisible = false;
        firstInvisible = false;

        InitializeAgent();
        initialize = true;
    }

    /// <summary>
    /// Moves the zombie and turns back on the agent that ProcessPosition switched off. Resume runs
    /// only while the object is active in the hierarchy.
    /// </summary>
    public void setupNewPosition(Vector3 pos)
    {
        transform.position = pos;
        canSwitchPosition = false;
        agent.enabled = true;
        if(agent.gameObject.activeInHierarchy)
            agent.Resume();
    }

    /// <summary>
    /// Keeps the destination on the player unless attacking. Inside the stopping distance the
    /// zombie faces the player, goes Idle and stops; otherwise it walks. The agent is not resumed
    /// while a relocation mark is set.
    /// </summary>
    private void GotoPlayer()
    {
        distanceFromTarget = Vector3.Distance(transform.position, Target.position);

        if (Target != null && !isDead && agent.isActiveAndEnabled && !isAttacking)
        {
            agent.SetDestination(Target.position);
        }
        if (distanceFromTarget < agent.stoppingDistance)
        {
            LookAtTarget();
            moveState = MoveState.Idle;
            agent.Stop();
        }
        else
        {
            moveState = MoveState.Walking;
            if (!canSwitchPosition)
                  agent.Resume();
        }
    }

    /// <summary>
    /// Zeroing y limits the turn to the vertical axis. The rotation eases toward the target by
    /// turnSpeed times deltaTime each frame.
    /// </summary>
    private void LookAtTarget()
    {
        Vector3 direction = Target.position - transform.position;
        direction.y = 0f;

        Quaternion toRotation = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, Time.deltaTime * _zombieInfo.turnSpeed);
    }

    /// <summary>
    /// Read by OnAnimatorMove and CheckAttack; false while the zombie is culled.
    /// </summary>
    public bool visible = false;

    /// <summary>
    /// Latches so that Visible and NotVisible do their work once per change rather than every
    /// frame.
    /// </summary>
    private bool firstVisible = false;
    private bool firstInvisible = false;

    /// <summary>
    /// Within 5 units the zombie stays fully shown even when out of view. Farther away it hides its
    /// renderers, colliders and animators once, unless it is attacking, and clears firstVisible so
    /// that Visible can restore it.
    /// </summary>
    public void NotVisible()
    {
        if (distanceFromTarget < 5)
        {
            visible = true;
            foreach (var rend in GetComponentsInChildren<Renderer>())
            {
                rend.enabled = true;
            }

            foreach (var box in GetComponents<BoxCollider>())
            {
                box.enabled = true;
            }

            skinAnimator.enabled = true;
            animator.enabled = true;
        }
        else
        {
            if (!firstInvisible)
                if (!isAttacking)
                {
                    visible = false;
                    skinAnimator.enabled = false;
                    animator.enabled = false;

                    foreach (var box in GetComponents<BoxCollider>())
                    {
                        box.enabled = false;
                    }

                    foreach (var rend in GetComponentsInChildren<Renderer>())
                    {
                        rend.enabled = false;
                    }

                    firstVisible = false;
                    firstInvisible = true;
                }
        }
    }

    /// <summary>
    /// visible is set even when the view is blocked. Animators, colliders and renderers come back
    /// only when a linecast between points one unit above the zombie and the target hits nothing on
    /// searchLayer.
    /// </summary>
    public void Visible()
    {
        if (!firstVisible)
        {
            visible = true;
            if (!Physics.Linecast(transform.position + Vector3.up, Target.position + Vector3.up, SpawnManager.getInstance().searchLayer))
            {

                skinAnimator.enabled = true;
                animator.enabled = true;

                foreach (var box in GetComponents<BoxCollider>())
                {
                    box.enabled = true;
                }

                foreach (var rend in GetComponentsInChildren<Renderer>())
                {
                    rend.enabled = true;
                }

                firstVisible = true;
                firstInvisible = false;
            }
        }
    }

    /// <summary>
    /// Once canSwitchTime has passed, a zombie more than 25 units away is marked and given
    /// respawnWaitTime. When that time runs out, its agent is disabled only if searchLayer blocks
    /// the line to the player. A clear line instead adds half the wait again, so a 4 s wait adds 2
    /// s. Coming within 25 units clears the mark.
    /// </summary>
    private void ProcessPosition()
    {
        if (canSwitchTime < Time.time)
        {
            if (distanceFromTarget > 25)
            {
                if (!canSwitchPosition)
                {
                    timeToChange = Time.time + _zombieInfo.respawnWaitTime;
                    canSwitchPosition = true;
                }
            }
            else
            {
                canSwitchPosition = false;
            }
            if (canSwitchPosition && timeToChange < Time.time)
            {
                if (Physics.Linecast(transform.position + Vector3.up, Target.position + Vector3.up, SpawnManager.getInstance().searchLayer))
                {
                    if (agent.gameObject.activeInHierarchy)
                        agent.Stop();
                    agent.enabled = false;
                }
                else
                {
                    timeToChange = Time.time + _zombieInfo.respawnWaitTime/2f;
                }
            }
        }

    }

    /// <summary>
    /// inRange follows the player's presence in this trigger and gates both starting an attack and
    /// dealing damage.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
            inRange = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            inRange = false;
    }

    /// <summary>
    /// Starts the damage check, holds off the next attack for hitRate seconds, and fires Attack on
    /// both animators.
    /// </summary>
    private void Attack()
    {
        StartCoroutine("CheckAttack");
        nextHitTime = Time.time + _zombieInfo.hitRate;
        skinAnimator.SetTrigger("Attack");
        animator.SetTrigger("Attack");
    }

    /// <summary>
    /// Without the 0.2 s wait, isAttacking would still be false from this frame and the loop would
    /// end at once. After that it polls layer 1 each frame. Damage lands once the clip passes 40%
    /// with the player still in range. The loop ends without damage if the zombie is hit or not
    /// visible.
    /// </summary>
    private IEnumerator CheckAttack()
    {
        yield return new WaitForSeconds(0.2f);
        while (isAttacking)
        {
            AnimatorStateInfo info = skinAnimator.GetCurrentAnimatorStateInfo(1);
            if (info.normalizedTime > 0.4f && inRange)
            {
                Target.GetComponent<MovementController>().takeDamage(_zombieInfo.damagePoint);
                break;
            }
            else if (isHit || !visible)
                break;
            else
                yield return null;
        }
    }

    /// <summary>
    /// isAttacking comes from whether layer 1 is in the Attack state. A new attack also needs
    /// nextHitTime to have passed, and either no recent hit or canFightWhenHit set.
    /// </summary>
    private void ProcessAttack()
    {
        AnimatorStateInfo info = skinAnimator.GetCurrentAnimatorStateInfo(1);
        isAttacking = info.IsName("Attack");
        if (inRange && !isAttacking)
        {
            if (!isHit || canFightWhenHit)
            {
                if (nextHitTime < Time.time)
                {
                    Attack();
                }
            }
        }

    }

    /// <summary>
    /// Head hits set the Head bool. Any other hit picks one of four reactions, with hitRand from 0
    /// to 3. lastHitType is kept for Die to report.
    /// </summary>
    public void HitForce(float amount, HitType hitType)
    {
        StartCoroutine(DamageControl(amount));

        if (hitType == HitType.HEAD)
        {
            skinAnimator.SetBool("Head", true);
            animator.SetBool("Head", true);
            skinAnimator.SetTrigger("isHit");
            animator.SetTrigger("isHit");
        }
        else
        {
            int hitRand = Random.Range(0, 4);
            skinAnimator.SetBool("Head", false);
            animator.SetBool("Head", false);
            skinAnimator.SetInteger("hitRand", hitRand);
            animator.SetInteger("hitRand", hitRand);
            skinAnimator.SetTrigger("isHit");
            animator.SetTrigger("isHit");
        }

        lastHitType = hitType;
	}


    /// <summary>
    /// Holds isHit for one second. A hit that arrives while it is set does not extend it.
    /// </summary>
    IEnumerator DamageControl(float amount)
    {

        if (isHit)
            yield break;

        isHit = true;

        yield return new WaitForSeconds(1f);
        isHit = false;
    }

	/// <summary>
	/// StopAllCoroutines runs first so that no attack or hit coroutine continues after death, and
	/// Dead is started afterward so it is not cancelled. One of two death animations is picked,
	/// with root motion on.
	/// </summary>
	public void Die()
    {
        StopAllCoroutines();
        isDead = true ;
        int hitRand = Random.Range(0, 2);
        skinAnimator.SetInteger("hitRand", hitRand);
		skinAnimator.SetTrigger( "Die" );
        animator.SetInteger("hitRand", hitRand);
        animator.SetTrigger("Die");
        animator.applyRootMotion = true;

        agent.Stop();

        for (int j = 0; j < _hitBox.Length; j++)
        {
            _hitBox[j].DisableBox();
        }

        foreach (var box in GetComponents<BoxCollider>())
        {
            box.enabled = false;
        }

        StartCoroutine("Dead");

        SpawnManager.getInstance().enemyDied( lastHitType ) ;
    }


    /// <summary>
    /// The agent is turned off after one second. Two seconds later the zombie is deinitialised and
    /// handed to enemyDie.
    /// </summary>
    private IEnumerator Dead()
    {
        yield return new WaitForSeconds(1f);
        agent.enabled = false;
        yield return new WaitForSeconds(2f);
        DisableZombie();
        SpawnManager.getInstance().enemyDie(gameObject);
        
    }

    /// <summary>
    /// Clearing initialize stops Update and OnAnimatorMove until the next SetZombieInfo.
    /// </summary>
    public void DisableZombie()
    {
        animator.applyRootMotion = false;
        initialize = false;
    }

    /// <summary>
    /// Starts randomizeAnimation on each change from Idle to Walking.
    /// </summary>
    private void UpdateAnimation()
    {
        animator.SetInteger("MoveState", (int)moveState);
        skinAnimator.SetInteger("MoveState", (int)moveState);
        if (moveState == MoveState.Walking && lastState == MoveState.Idle)
        {
            StartCoroutine("randomizeAnimation");
        }
        lastState = moveState;
    }

    /// <summary>
    /// Sets the skin animator alone to a random speed between 0.8 and 1.4 for one second, then
    /// restores startAnimSpeed.
    /// </summary>
    private IEnumerator randomizeAnimation()
    {
        skinAnimator.speed = Random.Range(0.8f, 1.4f);
        yield return new WaitForSeconds(1f);
        skinAnimator.speed = startAnimSpeed;
    }

    /// <summary>
    /// moveState from the previous frame, used to detect the change from Idle to Walking.
    /// </summary>
    private MoveState lastState;

    /// <summary>
    /// Enabled in Init, disabled in Die, and set up against a random skin in InitializeSkin.
    /// </summary>
    public HitBox[] _hitBox;

    public GameObject[] ZombieSkins;
    public Renderer[] ZombieRenderer;
    public GameObject JuggZombie;
}
