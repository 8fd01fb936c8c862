/*
 * Moves the object along a navmesh path toward target without using an agent. Every waitTime
 * seconds it advances along the last computed path by speed times the time since the previous
 * step. It then computes a new path from its new position.
 */
using UnityEngine;
using System.Collections;

public class TestAI : MonoBehaviour {
	public Transform target;
	Transform myTransform;
	public float speed;
	public float waitTime = 1f;
	NavMeshPath path;
	float previousTime;
	
		public bool calculatePath = true;
	void Awake()
	{
		path = new NavMeshPath();
		myTransform = transform;
	}
	
	// Use this for initialization
	public void Start () {
		StartCoroutine("Move");
	}
	
	IEnumerator Move()
	{
		while(true)
		{
			CalculatePath(target);
			yield return new WaitForSeconds(waitTime);
		}
	}
	
	public void CalculatePath(Transform target)
	{
		// Movement uses the old path before it is replaced. The first call, on a fresh NavMeshPath
		// with no corners, therefore moves nothing.
		Move(path,Time.timeSinceLevelLoad-previousTime);
		previousTime = Time.timeSinceLevelLoad;
		// An area mask of -1 allows every navmesh area.
		NavMesh.CalculatePath(myTransform.position,target.position,-1,path);
	}
	
	/// <summary>
	/// Walks the corners, subtracting whole segments from the travel budget, and interpolates
	/// within the segment where the budget runs out. For example, speed 2 over 1 s gives a budget
	/// of 2; segments of 1.5 and 3 leave 0.5, which places the object one sixth of the way along
	/// the second segment. If the budget exceeds the whole path, the position is not changed.
	/// </summary>
	private void Move(NavMeshPath path, float elapsed){
		if(path ==null) return;
		float distanceLeft = speed*elapsed;
		for(int i = 0 ; i< path.corners.Length-1;i++)
		{
			float segmentLength = Vector3.Distance(path.corners[i],path.corners[i+1]);
			if(segmentLength<distanceLeft)
			{
				distanceLeft -=segmentLength;
			}
			else
			{
				myTransform.position = Vector3.Lerp(path.corners[i],path.corners[i+1],distanceLeft/segmentLength);
				break;
			}
		}
	}
}
