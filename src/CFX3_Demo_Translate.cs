/*
 * Gives the object a random starting orientation, then moves it each frame along its own local
 * axis at speed units per second.
 */
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour {
	
	public bool gravity;
	private Vector3 dir;
	public float speed = 30;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;
	
	void Start () {
		dir = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
		// Scale multiplies component by component, so rotation (0,0,1) keeps only the random Z
		// angle and zeroes X and Y.
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
	}
	
	void Update () {
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
