using UnityEngine;

public class CanvasHandler : MonoBehaviour {
	// Use this for initialization
	void Start ()
    {
        // Hides this object when running in the editor; device builds keep it active.
        if(Application.isEditor)
        {
            gameObject.SetActive(false);
        }
	}	
}
