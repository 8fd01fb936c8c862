using UnityEngine;

public class Temp : MonoBehaviour {
	
	public bool visible;
	public Camera _camera;
	public Collider collider_;
	
	/// <summary>
	/// Unity calls these when this object's renderer leaves or enters any camera's view, the scene
	/// view included.
	/// </summary>
	void OnBecameInvisible() {
	        visible = false;
	}
	
	void OnBecameVisible() {
        visible = true;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
}
