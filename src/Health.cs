using UnityEngine;
using AdvancedInspector;

public class Health : MonoBehaviour {
	[Group("Health", 0)]
	public float regenerateSpeed; // amount of hp regenerated per second
	[Group("Health", 0)]
	public bool invincible = false; // can this unit be damaged? default no
	[Group("Health", 0)]
	public bool dead = false; // is this unit dead? default no
	[Group("Health", 0)]
	public float maxHealth = 100;	// max value of health
	[Group("Health", 0)]
	public float health = 100;	// current value of health
	
	[Group("Signal", 1)]
	public AIController _parentController;
	
	[Group("Damage Effect", 2)]
	public GameObject HitEffect;
	
	
	void Awake () {
		
	}
	
	public void takeGrenadeDamae(Transform grenade)
	{
		if (invincible || dead) {
			return;
		}
		// Damage falls off with distance; e.g. 5 units away takes 595.
		float damage = 600 - Mathf.Abs((transform.position-grenade.position).magnitude);
		health -= damage;
		// have we died?
		if (health <= 0) {
			health = 0;
			dead = true;
			_parentController.Die();
			// allow this script to be overriden
			enabled = false;
		}
	}
	
	/// <summary>
	/// Zero or negative amounts are ignored, as is any hit on a dead or invincible unit.
	/// </summary>
	public void takeDamage (float amount,Vector3 hitPoint,Vector3 direction,GameObject fx,HitType hitType)
	{
		// are we able to take damage?
		if (invincible || dead || amount <= 0) {
			return;
		}
		
		health -= amount;
		
		// fx is null when the gun's blood effect pool is used up.
		if(HitEffect && fx != null)
		{
			// Puts the effect a fifth of a unit in front of the unit's facing.
			fx.transform.position = hitPoint+transform.forward/5;
			fx.transform.rotation = Quaternion.LookRotation(direction,Vector3.up);
		}
				
		// have we died?
		if (health <= 0) {
			health = 0;
			dead = true;
			// The hit type goes to the controller so it can react to how the unit died.
			_parentController.Die(hitType);
			
			// allow this script to be overriden
			enabled = false;
		}
	}
	
}
