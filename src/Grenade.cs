/*
 * Runs one of two grenade behaviours, chosen by _type. A Regular grenade is driven by Update
 * through Regular. explodeInterval seconds after Throw it freezes, swaps its model for the
 * explosion and plays its sound. It then opens a short damage window in which OnTriggerStay passes
 * each overlapping collider to regularTrigger once, and later it destroys itself. A Sound grenade
 * plays its sound from Start and reports each AIController entering its trigger through
 * soundTrigger. After explodeInterval, EndGrenade releases those AIs and destroys the grenade.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour
{
    public grenadeType _type;

    public GameObject grenadeGO;
    public GameObject explosion;
    public Vector3 direction;
    public Vector3 velocity;
    public GameObject explodedEffect;

    public List<AIController> allAI;
    public List<Collider> allColliders;
    public AudioSource _source;
    
    /// <summary>
    /// For Regular grenades this is the time from Throw to detonation, and the object is destroyed
    /// explodeInterval minus one seconds after detonating. For Sound grenades it is the delay
    /// before EndGrenade runs.
    /// </summary>
    public float explodeInterval = 2;

    private bool exploded = false;
    /// <summary>
    /// True only during the damage window that follows detonation; regularTrigger ignores every
    /// contact while it is false.
    /// </summary>
    public bool check = false;

    private float spawnTime;
    private float explodedTime;

    #region Base
    /// <summary>
    /// Starts the fuse; if this is never called, spawnTime stays 0 and Regular counts the interval
    /// from scene start.
    /// </summary>
    public void Throw(Vector3 velocity)
    {
        spawnTime = Time.time;
        this.GetComponent<Rigidbody>().AddForce(velocity);
    }
    public void Regular()
    {
        // The exploded flag makes this block run once, and the kinematic body keeps physics from
        // moving the explosion.
        if (Time.time > spawnTime + explodeInterval && !exploded)
        {
            exploded = true;
            this.GetComponent<Rigidbody>().isKinematic = true;
            check = true;
            grenadeGO.SetActive(false);
            explosion.SetActive(true);
            explodedTime = Time.time;
            SoundManager.PlaySound(_source);
        }

        // With explodedTime 10, check turns false on the first frame after 10.1, so damage lands
        // only on trigger stays within that tenth of a second.
        if(exploded && Time.time > explodedTime + 0.1f)
        {
            check = false;
        }

        // With the default interval of 2, the grenade is destroyed one second after it detonates.
        if (exploded && Time.time > explodedTime + explodeInterval - 1f)
        {

            Destroy(gameObject);
        }
    }
    #endregion

    #region Single Collision
    /// <summary>
    /// Each collider is damaged at most once. It is added to allColliders before damage is applied,
    /// so the repeated OnTriggerStay calls for the same collider skip it.
    /// </summary>
    public void regularTrigger(Collider hit)
    {
        if (!this.check)
            return;

        Health health = null;
        bool notHitYet = true;
        for (int i = 0; i < allColliders.Count; i++)
        {
            if(allColliders[i] == hit)
            {
                notHitYet = false;
                break;
            }
        }

        if (notHitYet)
        {

            allColliders.Add(hit);
            // Health takes precedence; a MovementController takes the fixed 70 damage only when
            // the object has no Health.
            if (hit.transform.GetComponent<Health>() != null)
            {
                health = hit.transform.GetComponent<Health>();
                health.takeGrenadeDamae(transform);
            }
            else if(hit.transform.GetComponent<MovementController>() != null)
            {
                hit.transform.GetComponent<MovementController>().takeDamage(70);
            }
        }


    }
    #endregion

    #region Sound Collision
    /// <summary>
    /// Every AIController that enters is told about the sound, even one already listed. The list
    /// only keeps out duplicates, so EndGrenade releases each AI once.
    /// </summary>
    public void soundTrigger(Collider hit)
    {
        AIController ai = null;
        if (hit.GetComponent<AIController>() != null)
        {
            bool notListed = true;
            ai = hit.GetComponent<AIController>();
            for (int i = 0; i < allAI.Count; i++)
            {
                if (allAI[i] == ai)
                {
                    notListed = false;
                    break;
                }
            }
            if (notListed)
            {
                allAI.Add(ai);
            }
            ai.InSound(transform);
        }
        
    }
    /// <summary>
    /// Invoked by name from Start after explodeInterval; every listed AI is released before the
    /// grenade is destroyed.
    /// </summary>
    void EndGrenade()
    {
        for (int i = 0; i < allAI.Count; i++)
        {
            allAI[i].OutOfSound();
        }
        Destroy(gameObject);
    }
    #endregion
    void Start ()
    {
		// Each type creates only the list that its own trigger path uses.
		if(_type == grenadeType.Sound)
        {
            allAI = new List<AIController>();
            Invoke("EndGrenade", explodeInterval);
            SoundManager.PlaySound(_source);
        }
        else
        {
            allColliders = new List<Collider>();
        }
	}
	
	void Update ()
    {
        if (_type == grenadeType.Regular)
        {
            Regular();
        }
	}
    /// <summary>
    /// Using stay rather than enter lets a collider that was already inside the trigger when check
    /// turned true still be hit.
    /// </summary>
    void OnTriggerStay(Collider hit)
    {
        if (_type == grenadeType.Regular)
        {
            regularTrigger(hit);
        }
    }
    void OnTriggerEnter(Collider hit)
    {
        if (_type != grenadeType.Regular)
        {
            soundTrigger(hit);
        }
    }
}
