/*
 * Trigger volume that tells its AIController, on enter and exit, whether a Player-tagged collider
 * is within attack range.
 */
using UnityEngine;

public class AIScope : MonoBehaviour {
    public bool inScope;
    public AIController _parentControl;
    void OnTriggerEnter (Collider other) {
        if (other.tag == "Player") {
            inScope = true;
            
            _parentControl.SetScope(true);
        }
    }
    void OnTriggerExit (Collider other) {
        if (other.tag == "Player") {
            inScope = false;
            _parentControl.SetScope(false);
            
        }
    }
}
