/*
 * Controls one pooled zombie. It takes steering from the Apex unit facade through IMoveUnits,
 * chases a target, attacks when the player is in range, and runs the death and sink sequence
 * before handing the object back to SpawnManager. SetZombieInfo starts each life: it resets health
 * and flags, activates the body, sets the class on AIAnimator and starts the HeadtoPlayer
 * coroutine, whose handle is kept in chase. Update polls AttackControl every frame until death,
 * and Attack starts CheckAttack, which applies damage when AIAnimator reports the hit point of the
 * attack animation. Die stops movement and reports the kill, then the Dead coroutine sinks the
 * body and calls enemyDie.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Apex;
using Apex.Steering;
using Apex.Units;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class AIController : MonoBehaviour,IMoveUnits {
    public  ZombieType _zombieInfo;
    public HitBox[] _hitBox;
    public SkinnedMeshRenderer _renderer;

    /// <summary>
    /// isActive is set by setZombieActive; it gates Move and keeps LowerGameObject running.
    /// initialize is cleared by DisableZombie.
    /// </summary>
    ObscuredBool isActive = false;
    ObscuredBool isDead = false;
    ObscuredBool inRange = false;
    /// <summary>
    /// isHit is true during the 0.65-second window opened by DamageControl.
    /// </summary>
    ObscuredBool isHit = false;
    ObscuredBool initialize = false;
    ObscuredBool reachedDestination = false;
    /// <summary>
    /// nextHitTime is the earliest Time.time for the next attack; nextRespawnTime marks the last
    /// placement and starts the 10-second respawn delay.
    /// </summary>
    ObscuredFloat nextHitTime = 0f;
    ObscuredFloat nextRespawnTime = 0f;

    public bool shouldRespawn;
    Transform Target;
    AIAnimator _animator;
    Transform _transform;
    IUnitFacade _unitFacade;
    EnemyFacade eFaced;
    Rigidbody _rigidBody;
    Health zomHealth;
    /// <summary>
    /// Last move state pushed to AIAnimator, so SetMoveState is called only when the state changes.
    /// </summary>
    ObscuredInt lastmoveState;

    public float gravity = -9.8f;
    ObscuredFloat distanceFromTarget;

    ObscuredBool headingToSound;
    /// <summary>
    /// player keeps the real player while Target may point at a sound source.
    /// </summary>
    Transform player;
    // The running chase and sink loops, kept so they can be killed.
    IEnumerator<float> chase, sink;


    void Awake () {
        
        _transform = transform;
        _animator = _transform.GetComponent<AIAnimator>();
        // Apex unit facade, used for MoveTo, Stop, the preferred speed and the actual velocity.
        _unitFacade = this.GetUnitFacade(true);
        _rigidBody  = GetComponent<Rigidbody>();
    }
    void Start() {}
    void Update() { 
        if (isDead == true) {
            return;
        }
        AttackControl();  
    }

    /// <summary>
    /// Also fetches zomHealth on first use, which SetZombieInfo relies on before it writes health.
    /// </summary>
    void InitializeZombie() {
        _rigidBody.isKinematic=false;
        inRange = false;
        if (zomHealth == null) {
            zomHealth = GetComponent<Health>();
        }
        SetHitBox(true);
        nextHitTime = 0f;    
        _animator.RandomizeSkin();
    }
    void InitializeAnimator() {
        _animator.Initialize();
    }
    public void Move(Vector3 velocity, float deltaTime) {
        // Called by the steering system; ignored until SetZombieInfo sets initialize, while the
        // zombie is inactive, and after death.
        if (initialize == true && isActive == true && isDead == false ) {
                velocity.y += gravity * deltaTime;
                // The move state comes from the facade's actual velocity. For example, a speed of
                // 0.1 gives 0 (idle) and 0.5 gives 1 (moving).
                int moveState = _unitFacade.actualVelocity.magnitude < 0.2f? 0:1;
                _rigidBody.MovePosition(_rigidBody.position + velocity * deltaTime);
             

                BalanceVelocity(velocity);
                if (moveState == (int)lastmoveState) {
                    
                    return;
                }
                
                lastmoveState = moveState;
                _animator.SetMoveState(moveState);
                
        }
    }
    public void Rotate(Vector3 targetOrientation, float angularSpeed, float deltaTime) {
        Quaternion targetRotation = Quaternion.LookRotation(targetOrientation);
        // angularSpeed arrives in radians per second and is converted to degrees for
        // RotateTowards.
        _transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, (angularSpeed * Mathf.Rad2Deg) * deltaTime);
    }
    public void Stop() {
    }
    void BalanceVelocity(Vector3 velocity) {
        
        // On each axis, a rigidbody speed above the desired speed is cut to a quarter of the
        // desired value. For example, rigidbody x 3 with desired 2 gives 0.5, while rigidbody x 1
        // keeps 1.
        var x = _rigidBody.velocity.x > velocity.x? velocity.x/4.0f: _rigidBody.velocity.x;
        var y = _rigidBody.velocity.y > velocity.y? velocity.y/4.0f: _rigidBody.velocity.y;
        var z = _rigidBody.velocity.z > velocity.z? velocity.z/4.0f: _rigidBody.velocity.z;
        _rigidBody.velocity = new Vector3(x,y,z);
    }
    void GotoPlayer() {
        if (Target == null || isDead==true) {
            return;
        }
        _unitFacade.MoveTo(Target.position,false);
    }
    IEnumerator<float> HeadtoPlayer() {
        
        // Re-issues MoveTo toward Target on each pass, every 0.55 s within 20 units and every 2 s
        // beyond. It also caches distanceFromTarget for _shouldRespawn. Target must be set,
        // because its position is read on every pass.
        while (true) {
            
            if (isDead == true) {
                yield break;
            }
            distanceFromTarget = Vector3.Distance(_transform.position, Target.position);
             
            if (!initialize) {
                yield return 0f; 
            }
            
            GotoPlayer();
            if (distanceFromTarget < 20f) {
                yield return MovementEffects.Timing.WaitForSeconds(0.55f);
            } else {
                yield return MovementEffects.Timing.WaitForSeconds(2.0f);
            }
           
        }
    }
    public bool _shouldRespawn() {
        
        // True only when the zombie is over 20 units away, the line between points one unit above
        // it and above the target hits something on searchLayer, and more than 10 s have passed
        // since its last placement. For example, a zombie placed at time 30 qualifies after 40.
        if (distanceFromTarget > 20f && Physics.Linecast(_transform.position + Vector3.up, Target.position + Vector3.up, SpawnManager.getInstance().searchLayer) && Time.time > nextRespawnTime + 10.0f ) {
             return true;
        }
        return false;
    }
    /// <summary>
    /// The first noise wins; later ones are ignored until OutOfSound restores the player target
    /// kept in player.
    /// </summary>
    public void InSound(Transform _soundTarget) {
        
        if (headingToSound) {
            return;
        }
        headingToSound = true; 
        Target = _soundTarget;
    }
    public void OutOfSound() {
        Target = player;
        headingToSound = false;
    }

    void WalkerSetup() {
        InitializeAnimator();
        _animator.SetZombieType(_zombieInfo.walkType,1);
    }
    void JoggerSetup() {
        InitializeAnimator();
        _animator.SetZombieType(_zombieInfo.walkType,2);
    }
     void RunnerSetup() {
        InitializeAnimator();
        _animator.SetZombieType(_zombieInfo.walkType,3);
    } 
    void SprinterSetup() {
        InitializeAnimator();
        _animator.SetZombieType(_zombieInfo.walkType,4);
    }
    public void SetZombieInfo (ZombieType _info) {
        
        if (_info == null) {
            Debug.LogError("Info is NULL");
            return; 
        }
         _zombieInfo = _info;
        // Must run before the health writes below, because this is where zomHealth is first
        // fetched.
        InitializeZombie();
         Target = _info.playerTarget;
         player = Target;
        zomHealth.health = zomHealth.maxHealth = _info.healthPoint;   
        zomHealth.dead = false;
        nextRespawnTime = Time.time;  
        lastmoveState = 0 ;
        nextHitTime = 0f;
        isDead = false;
        isHit = false;
        inRange = false;
        shouldRespawn = false;
        _animator.SetCollider(true);
        // Activating before SetupZombieType matters: setZombieActive resets the animator's class
        // and movement parameters, which SetupZombieType then sets.
        setZombieActive(true);  
        SetupZombieType(_info);
        initialize = true;
        // The chase starts last, after initialize is set, and runs in LateUpdate.
        chase = MovementEffects.Timing.RunCoroutine(HeadtoPlayer(),MovementEffects.Segment.LateUpdate);
    }
    void SetupZombieType(ZombieType _info) {
        _unitFacade.SetPreferredSpeed(_info.speed);
        InitializeAnimator();
        // Maps the class to the integer 1 to 4 that AIAnimator.SetZombieType expects.
        switch (_info.zombieClass) {
            case ZombieClass.Walker:
                _animator.SetZombieType(_zombieInfo.walkType,1);
                break;
            case ZombieClass.Jogger:
                _animator.SetZombieType(_zombieInfo.walkType,2);
                break;
            case ZombieClass.Runner:
                _animator.SetZombieType(_zombieInfo.walkType,3);
                break;
            case ZombieClass.Sprinter:
                _animator.SetZombieType(_zombieInfo.walkType,4);
                break;
            }
    }
    public void setupNewPosition(Vector3 pos) {
        if (isDead) {
            return;
        }
        // The old chase is killed before the new one starts, so only one loop steers the unit; the
        // respawn timer also restarts from now.
        MovementEffects.Timing.KillCoroutine(chase);
        transform.position = pos;
        nextRespawnTime = Time.time;
        isHit = false;
        inRange = false;
        initialize = true;
        shouldRespawn = false;
        lastmoveState = 0;
        chase = MovementEffects.Timing.RunCoroutine(HeadtoPlayer(),MovementEffects.Segment.LateUpdate);
    }
    public void Die() {
        
        // The isDead guard makes each death run once, whichever overload is called and however
        // often.
        if (isDead == true) {
            return;
        }
        isDead= true;
        _unitFacade.Stop();

        _animator.Dead(HitType.HEAD);
        lastmoveState = 0;
        SetHitBox(false);
        MovementEffects.Timing.RunCoroutine(Dead());
        SpawnManager.getInstance().enemyDied(HitType.BODY);
        _rigidBody.velocity= _rigidBody.angularVelocity = Vector3.zero;
    }
    /// <summary>
    /// Same sequence as Die(), but passes the given hit type to both the animator and SpawnManager.
    /// </summary>
    public void Die(HitType _hitType) {
        
        if (isDead == true) {
            return;
        }
        isDead= true;
        _unitFacade.Stop();

        _animator.Dead(_hitType);
        lastmoveState = 0;
        SetHitBox(false);
        MovementEffects.Timing.RunCoroutine(Dead());
        SpawnManager.getInstance().enemyDied(_hitType);
        _rigidBody.velocity= _rigidBody.angularVelocity = Vector3.zero;
    }
    public void TakeHit(HitDir dir,HitType hitType, bool force) {
        if (isDead == true) {
            return;
        }
        // isHit is passed as NewHit, so during the damage window the animator records only the
        // force flag; only a hit outside the window opens a new one.
        _animator.TakeHit(dir,hitType,isHit, force);
        if (isHit == false) {
            MovementEffects.Timing.RunCoroutine(DamageControl());
            }
    }
    public void DisableZombie() {
        initialize = false;
    }
    public void SetHitBox(bool val) {
        if (val) {
            for (int i = 0; i < _hitBox.Length; i++) {
                _hitBox[i].EnableBox();
            }
        } else {
            for (int i = 0; i < _hitBox.Length; i++) {
                _hitBox[i].DisableBox();
            }
        }
    }
    /// <summary>
    /// Lets the death animation play for 2.5 s, then sinks the body for 3.5 s at 2.5 units per
    /// second (about 8.75 units), then stops the sink and hands the object back through enemyDie.
    /// </summary>
    IEnumerator<float> Dead() {
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);
        sink = MovementEffects.Timing.RunCoroutine(LowerGameObject(),MovementEffects.Segment.LateUpdate);
        yield return MovementEffects.Timing.WaitForSeconds(3.5f);
        MovementEffects.Timing.KillCoroutine(sink);
        DisableZombie();
        SpawnManager.getInstance().enemyDie(gameObject);
    }
    IEnumerator<float> LowerGameObject () {
        // Runs only while isActive; setZombieActive(false) also kills this loop.
        while (isActive == true) {
            float newY = transform.position.y - 2.5f * Time.deltaTime;
            transform.position = new Vector3 (transform.position.x ,newY,transform.position.z);
            yield return 0;
        }
    }
  
    IEnumerator<float> DamageControl() {
        if (isHit == true) {
            yield break;
        }
        isHit = true;
        yield return MovementEffects.Timing.WaitForSeconds(0.65f);
        isHit = false;
    }
  
    void Attack() {
        
        MovementEffects.Timing.RunCoroutine(CheckAttack(),MovementEffects.Segment.LateUpdate);
        // Cooldown: with hitRate 1.5 at time 10, the next attack is allowed after 11.5.
        nextHitTime = Time.time + _zombieInfo.hitRate;
        _animator.Attack();
    }
    public void AttackControl() {
        // Called from Update every frame. An attack starts only when in range, outside an attack
        // state and after the cooldown.
        if (inRange == true && _animator.isAttacking() == false && nextHitTime < Time.time) {
            Attack();
        }
    }
    
    IEnumerator<float> CheckAttack() {
        // The short wait gives the animator time to leave Base, since otherwise isAttacking could
        // end the loop at once.
        yield return MovementEffects.Timing.WaitForSeconds(0.2f);
        while (_animator.isAttacking()) {
            if (isDead == true) {
                yield break;
            }
            // Applies at most one damage event per attack: full damage at the hit point while in
            // range, or half if the zombie is hit first (integer division, so 25 becomes 12).
            // Either way, damage goes only to the player and never to a sound target.
            if(_animator.checkHit() && inRange == true) {
                
                if (Target == player) {
                    Target.GetComponent<MovementController>().takeDamage(_zombieInfo.damagePoint);
                }
                yield break;
            }
            if (isHit == true) {
                if (Target == player) {
                    Target.GetComponent<MovementController>().takeDamage(_zombieInfo.damagePoint/2);
                }
                yield break;
            }
            yield return 0f;
        }
    }
    public void SetScope(bool _range) {
        // Set by AIScope when the player enters or leaves its trigger.
        inRange = _range;
    }
    public void setZombieActive(bool val) {
        
        _renderer.enabled = val;
        isActive = val;
        _animator.setZombieActive(val);
        // Deactivation halts the body and kills both the chase and sink loops.
        if (!val) {
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.isKinematic = true;
            MovementEffects.Timing.KillCoroutine(chase);
            MovementEffects.Timing.KillCoroutine(sink);
        }
    }
}

/// <summary>
/// Per-spawn settings passed to SetZombieInfo. hitRate is the number of seconds between attacks,
/// damagePoint is the full hit, walkType goes to the animator's walkType parameter, and
/// playerTarget becomes both Target and player.
/// </summary>
[System.Serializable]
public class ZombieType {
    public ZombieClass zombieClass;
   
    public float speed;
    public float healthPoint;
    
    public float hitRate;
    public float turnSpeed;
    public float respawnWaitTime;
    public int damagePoint;
    public int walkType;
    public Transform playerTarget;
    public RuntimeAnimatorController _runTimeAnim;
}
