/*
 * Picks enemy spawn positions inside a box given by the object's position and scale, and judges
 * whether a spawn there would be seen by the target. SpawnPoint draws a random x/z point in the
 * box and drops it onto whatever a downward ray hits, lifted by Offset. isViable and _isViable
 * compare the spawner's direction from the target with fov, then cast lines from points of the box
 * toward the target against checkLayer.
 */
using UnityEngine;

public class Spawnner : MonoBehaviour {
	public bool selected;                                    //for drawing gizmo
	public Transform _target;                                //target to spawn towords....

	public LayerMask checkLayer;
	public string spawnName = "Enemy Spawner";               //dummy name
	public Vector3 Offset = Vector3.up;                      //Spawn point height above ground ?
	public bool DrawGizmo = true;                            //show in editor ?

	/// <summary>
	/// Half-angle, in degrees, of the target's view cone used by both viability checks.
	/// </summary>
	public float fov = 45f;

	private void OnDrawGizmos()
	{
	}

	/*Spawn point for the enemy*/
	public Vector3 SpawnPoint() {

		// The box is the object's scale, centred on its position; the float Random.Range covers the
		// whole box, edges included.
		Vector3 position = transform.position + new Vector3 (UnityEngine.Random.Range(-transform.localScale.x / 2, transform.localScale.x / 2), //calculate random spawn point
			0,
			UnityEngine.Random.Range (-transform.localScale.z / 2, transform.localScale.z / 2));
		position = DetectGround (position);

		return position;
	}

	public bool isViable() {
		if (!_target)
			return false;

		// Vector3.Angle gives 0–180; with fov 45, a spawner within 45° of the target's forward
		// counts as in view. Outside the cone no line is tested and the spawner is viable.
		if (Vector3.Angle (transform.position - _target.transform.position, _target.forward) <= fov) {
			for (int i = 0; i < 5; i++) {
				Vector3 pos = getPos (i);
				// Linecast is true when something on checkLayer lies between the two points, each
				// raised one unit; one unblocked line from any of the five points makes the
				// spawner not viable.
				if (!Physics.Linecast (pos + Vector3.up, _target.transform.position + Vector3.up, checkLayer))
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same test as isViable, over only the two z-edge midpoints.
	/// </summary>
	public bool _isViable() {
		if (Vector3.Angle (transform.position - _target.transform.position, _target.forward) <= fov) {
			Vector3 pos = transform.position + new Vector3 (0, 0, transform.localScale.z / 2f);
			if (!Physics.Linecast (pos + Vector3.up, _target.transform.position + Vector3.up, checkLayer))
				return false;
			pos = transform.position + new Vector3 (0, 0, -transform.localScale.z / 2f);
			if (!Physics.Linecast (pos + Vector3.up, _target.transform.position + Vector3.up, checkLayer))
				return false;
		}
		return true;
	}

	Vector3 OldgetPos(int i) {
		switch (i) {
		case 0:
			return transform.position + new Vector3 (0, 0, transform.localScale.z / 2f);
		case 1:
			return transform.position + new Vector3 (0, 0, -transform.localScale.z / 2f);
		case 2:
			return transform.position + new Vector3 (transform.localScale.x / 2f, 0, 0);
		case 3:
			return transform.position + new Vector3 (-transform.localScale.x / 2f, 0, 0);
		}
		return transform.position;
	}

	/// <summary>
	/// Indexes 0–3 give box corners at the spawner's height, in the order (+x,+z), (-x,+z),
	/// (-x,-z), (+x,-z); 4 and any other index give the centre. With scale (4,1,6), index 0 is
	/// position + (2,0,3).
	/// </summary>
	Vector3 getPos(int i) {
		switch (i) {
		case 0:
			return transform.position + new Vector3 (transform.localScale.x / 2f, 0, transform.localScale.z / 2f);
		case 1:
			return transform.position + new Vector3 (-transform.localScale.x / 2f, 0, transform.localScale.z / 2f);
		case 2:
			return transform.position + new Vector3 (-transform.localScale.x / 2f, 0, -transform.localScale.z / 2f);
		case 3:
			return transform.position + new Vector3 (transform.localScale.x / 2f, 0, -transform.localScale.z / 2f);
		case 4:
			return transform.position;
		}
		return transform.position;
	}

	public void setTarget(Transform target) {
		_target = target;
	}

	/*Push the spawn point above ground*/
	private Vector3 DetectGround(Vector3 position) {

		RaycastHit hit;

		// The ray starts at the point's own height and runs 1000 units down, so ground above the
		// spawner is missed; with no hit the point comes back unchanged and without Offset.
		if (Physics.Raycast(position, -Vector3.up, out hit, 1000)) {
			return hit.point + Offset;
		}

		return position;
	}
}
