/*
 * Drives a zombie's Animator and sounds on behalf of AIController. Movement state, zombie class,
 * hit reactions, attacks and death are all written as Animator parameters and triggers, and the
 * controller polls isAttacking and checkHit to time damage. Initialize must run before
 * SetZombieType, because it clears the four class bools so that at most one is set afterwards.
 * SetZombieType then fixes startAnimSpeed and starts a movement-sound loop that reschedules itself
 * through Invoke and is cancelled by Dead. TakeHit stores the force flag that Dead later reads,
 * and Dead shuts down hit boxes, physics and the capsule collider, which Initialize restores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIAnimator : MonoBehaviour{
    /// <summary>
    /// Child holding the Animator; Awake reads the Animator from it and RandomizeSkin passes it to
    /// each hit box.
    /// </summary>
    public GameObject ZombieSkins;
    public HitBox[] _hitBox;
    /// <summary>
    /// Clip pools that playSound picks from at random; each list must hold at least one clip, since
    /// an empty list still yields index 0.
    /// </summary>
    public List<AudioClip> idleClip, walkClip, runClip, sprintClip, attackClip, deadClip;
    public AudioSource _audioSource;


    public Animator _animator;
    GameObject currentCharacter;
    Rigidbody _rigidBody;
    CapsuleCollider capCollider;
    /// <summary>
    /// lastHitForce is the force flag from the most recent TakeHit, which Dead turns into the Force
    /// parameter.
    /// </summary>
    bool isDead, lastHitForce;
    /// <summary>
    /// moveState chooses between idle and moving sounds; zombieType (1 to 4) chooses which moving
    /// sound plays.
    /// </summary>
    int walkType, moveState, zombieType;
    /// <summary>
    /// Speed that randomizeAnimation returns to; SetZombieType sets it to 1.0 for class 1 and 1.2
    /// for classes 2 to 4.
    /// </summary>
    float startAnimSpeed=1.0f;
    /// <summary>
    /// Needs a Rigidbody, CapsuleCollider and AudioSource on this object and an Animator on
    /// ZombieSkins.
    /// </summary>
    void Awake() {
        _rigidBody = GetComponent<Rigidbody>();
        capCollider = GetComponent<CapsuleCollider>();
        _audioSource = GetComponent<AudioSource>();
        _audioSource.volume = 0.65f;
        _animator = ZombieSkins.GetComponent<Animator>();
    }
    public void SetMoveState(int _moveState) {
        if (!_animator) {
            Debug.Log("NO animator");
            return;
        }
        moveState = _moveState;
        _animator.SetInteger("MoveState", moveState);
        // Each switch into state 1 (moving) starts a one-second burst at a random animation speed.
        if (moveState == 1) {
            MovementEffects.Timing.RunCoroutine(randomizeAnimation());
        }
    }
    IEnumerator<float> randomizeAnimation() {
        if(isDead){
            yield break;
        }
        // Float Random.Range is inclusive, so the speed lands between 0.7 and 2.2; isDead is
        // checked only before this, so a death during the wait still restores startAnimSpeed.
        _animator.speed = UnityEngine.Random.Range(0.7f,2.2f);
        yield return MovementEffects.Timing.WaitForSeconds(1.0f);
        _animator.speed = startAnimSpeed;
    }

    /// <summary>
    /// NewHit is AIController's isHit, true while its damage window is open; such hits only update
    /// the force flag and play no reaction.
    /// </summary>
    public void TakeHit(HitDir dir,HitType hitType,bool NewHit, bool force) {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        lastHitForce = force;
        if (NewHit) {
            return; 
        }
        bool headHit = hitType == HitType.HEAD;
        _animator.SetBool("Head",headHit);
        // Body hits with a known direction pass that direction as Rand; head hits and unknown
        // directions take a random value instead.
        if (headHit == false  && dir!=HitDir.UNKNOWN) {
            _animator.SetInteger("Rand",(int)dir);
        } else {
            _animator.SetInteger("Rand",UnityEngine.Random.Range(0,1));
        }
        _animator.SetTrigger("isHit");
    }
    public void Dead(HitType _hitType) {
        if (!gameObject.activeInHierarchy) {
            return;
        }

        int force = lastHitForce ? 1 : 0;
        bool headHit = _hitType == HitType.HEAD;
        isDead = true;
        _animator.SetInteger("Force",force);
        _animator.SetBool("Head",headHit);
        // Rand picks the death variant: 0 or 1 for a head kill, 0 to 3 otherwise, because integer
        // Random.Range excludes its upper bound.
        if (headHit) {
            _animator.SetInteger("Rand",UnityEngine.Random.Range(0,2));
            _animator.SetTrigger("Die");
        } else {
            _animator.SetInteger("Rand",UnityEngine.Random.Range(0,4));
            _animator.SetTrigger("Die");
        }
        // Hit boxes, the movement-sound loop, physics and the capsule collider are all shut down
        // here; Initialize turns the hit boxes, physics and collider back on.
        for (int i = 0; i < _hitBox.Length; i++) {
            _hitBox[i].DisableBox();
        }
        CancelInvoke("playMovementSound");
        playSound(enemyAudioType.Dead);
        _rigidBody.isKinematic = true;
        capCollider.enabled = false;
    }
    public void GetMeleed (){
        _animator.SetTrigger("Meleed");
    }
    IEnumerator DisableCollider() {
        yield return new WaitForSeconds(1.7f);
        capCollider.enabled = false;
    }
    public void Attack() {
       
        // Rand from 1 to 5 selects the attack variant.
        _animator.SetInteger("Rand", UnityEngine.Random.Range(1,6));
        _animator.SetTrigger("Attack");
        playSound(enemyAudioType.Attack);
    }
    public bool isAttacking() {
        // Layer 1 carries the attacks, and any state there other than Base counts as attacking;
        // AIController uses this to block new attacks and to keep CheckAttack looping.
        return !_animator.GetCurrentAnimatorStateInfo(1).IsName("Base");
    }
    public bool checkHit() {
        
        // The hit lands once layer 1 passes 40% of its current state. For example, normalizedTime
        // 0.5 on a live zombie returns true.
        if (_animator.GetCurrentAnimatorStateInfo(1).normalizedTime > .4f && !isDead) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Clears the class bools so that a later SetZombieType leaves only its chosen class set, and
    /// re-arms the hit boxes and physics that Dead shut down.
    /// </summary>
    public void Initialize() {
        if (!_animator) {
            Debug.Log("NO animator");
            return;
        }
        if (!gameObject.activeInHierarchy) {
            return;
        }
        isDead = false;
        _animator.SetBool("Walker",false);
        _animator.SetBool("Jogger",false);
        _animator.SetBool("Runner",false);
        _animator.SetBool("Sprinter",false);
        for (int i = 0; i < _hitBox.Length; i++) {
            _hitBox[i].EnableBox();
        }
        _rigidBody.isKinematic=false;
        capCollider.enabled=true;
    }
    public void SetZombieType(int _walkType, int zomType) {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        _animator.SetInteger("walkType",_walkType);
        walkType = _walkType;
        zombieType = zomType;
        // Values 1 to 4 match Walker, Jogger, Runner and Sprinter from
        // AIController.SetupZombieType; any other value sets no bool and keeps the previous
        // startAnimSpeed.
        switch (zomType) {
            case 1:
                _animator.SetBool("Walker",true);
                startAnimSpeed = 1.0f;
                break;
            case 2:
                _animator.SetBool("Jogger",true);
                startAnimSpeed = 1.2f;
                break;
            case 3:
                _animator.SetBool("Runner",true);
                startAnimSpeed = 1.2f;
                break;
            case 4:
                _animator.SetBool("Sprinter",true);
                startAnimSpeed = 1.2f;
                break;
        }
        // Starts the movement-sound loop, which keeps rescheduling itself.
        playMovementSound();

    }
    public void SetCollider(bool val) {
        capCollider.enabled = val;
    }
    public void RandomizeSkin() {
        for (int i = 0; i < _hitBox.Length; i++) {
            _hitBox[i].Setup(ZombieSkins);
        }
      
    }
    public void GetSkin() {
        
    }
    void playMovementSound() { 
            
            // Rescheduling happens first, so the loop keeps running even when this call returns
            // early during an attack; only CancelInvoke in Dead ends it. Each next sound comes 3
            // to 6 seconds later.
            Invoke("playMovementSound", UnityEngine.Random.Range(3f, 6f));
            if (isAttacking()) {
                return;
            }
        
            if (moveState==0) { 
                playSound(enemyAudioType.Idle);
                
            } else {

                // Chooses by the class passed to SetZombieType (1 Walker .. 4 Sprinter).
                switch (zombieType) {
                    case 1:
                        playSound(enemyAudioType.Walk);
                        break;
                    case 2:
                        playSound(enemyAudioType.Walk);    
                        break;
                    case 3:
                        playSound(enemyAudioType.Run);
                        break;
                    case 4:
                        playSound(enemyAudioType.Sprint);
                        break;
                    default:
                        playSound(enemyAudioType.Walk);
                        break;
                }
        
            }
        
    }
    public void playSound(enemyAudioType _auType) {
        // Every branch picks a random index from 0 to Count-1, puts that clip on the single shared
        // AudioSource and hands the source to SoundManager, so the source carries one clip at a
        // time.
        int clipIndex = 0;
        switch (_auType) {
            case enemyAudioType.Idle:
                clipIndex = UnityEngine.Random.Range(0, idleClip.Count);
                _audioSource.clip = idleClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
            case enemyAudioType.Walk:
                clipIndex = UnityEngine.Random.Range(0, walkClip.Count);
                _audioSource.clip = walkClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
            case enemyAudioType.Run:
                clipIndex = UnityEngine.Random.Range(0, runClip.Count);
                _audioSource.clip = runClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
            case enemyAudioType.Sprint:
                clipIndex = UnityEngine.Random.Range(0, sprintClip.Count);
                _audioSource.clip = sprintClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
            case enemyAudioType.Attack:
                clipIndex = UnityEngine.Random.Range(0, attackClip.Count);
                _audioSource.clip = attackClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
            case enemyAudioType.Dead:
                clipIndex = UnityEngine.Random.Range(0, deadClip.Count);
                _audioSource.clip = deadClip[clipIndex];
                SoundManager.PlaySound(_audioSource);
                    break;
                                                
        }
       

    }
    public void setZombieActive(bool val) {
        // The Animator is switched before the active check, so disabling takes effect even on an
        // inactive object.
        _animator.enabled = val;
        if (!gameObject.activeInHierarchy) {
            return;
        }
        // On enabling, the class bools are cleared, the integer parameters are set to -1 and Reset
        // is fired, so a reused zombie starts from a neutral state.
        if (val) {
            _animator.SetBool("Walker",false);
            _animator.SetBool("Jogger",false);
            _animator.SetBool("Runner",false);
            _animator.SetBool("Sprinter",false);
            _animator.SetInteger("MoveState",-1);
            _animator.SetInteger("Rand",-1);
            _animator.SetInteger("walkType",-1);
            _animator.SetTrigger("Reset");
        }
    }
} 
