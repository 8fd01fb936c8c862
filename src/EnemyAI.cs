/*
 * Sends a navmesh agent toward Target each frame and sets the Animator's Move flag from the
 * remaining path distance. Once the agent is within stopping distance, it turns the object toward
 * the target on the horizontal plane.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour {

	private UnityEngine.NavMeshAgent agent;
	private Animator anim;
	public GameObject Target;
	public float rotationSpeed = 5f;
	// Use this for initialization
	void Start () {
		agent = GetComponent<UnityEngine.NavMeshAgent>();
		anim = GetComponent<Animator>();
		anim.applyRootMotion = true;
		agent.updatePosition = true;
		agent.updateRotation = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Target)
		{
			agent.destination = Target.transform.position;
		}
		if(agent.remainingDistance > agent.stoppingDistance)
		{
			anim.SetBool("Move",true);
		}
		else
		{
			anim.SetBool("Move",false);
			if(Target)
			{
				RotateTowards(Target.transform.position);
			}
		}
	}

	void RotateTowards(Vector3 position)
	{
		// Both heights are zeroed so the look direction is flat and only yaw changes.
		position.y = 0f;
		Vector3 pos = transform.position;
		pos.y = 0f;
		Quaternion rotation = Quaternion.LookRotation(position-pos);
		// The Slerp factor is rotationSpeed times frame time, so 5 at 0.02 s covers 10% of the
		// remaining angle per frame, easing into the facing.
		transform.rotation = Quaternion.Slerp(transform.rotation,rotation,rotationSpeed*Time.deltaTime);
	}
}
