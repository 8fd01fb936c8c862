using UnityEngine;

/// <summary>
/// Finds the AIController on the collider entered; aiHit is not used afterwards.
/// </summary>
public class MeleeTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider hit)
    {
        AIController aiHit=null;
        if (hit.transform.GetComponent<AIController>()!=null)
        {
            aiHit = hit.transform.GetComponent<AIController>();
        }

    }
}
