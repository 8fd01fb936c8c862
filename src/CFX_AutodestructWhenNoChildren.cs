using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// This is checked every frame, so the object is destroyed once its last child leaves, or
		// at once if it starts with none.
		if (transform.childCount == 0)
		{
			Destroy(gameObject);
		}
	}
}
