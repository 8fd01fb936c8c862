using UnityEngine;

/// <summary>
/// Plays the "Meleed" reaction of the zombie (AIController) whose collider was entered.
/// </summary>
public class MeleeTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider hit)
    {
        AIController aiHit=null;
        if (hit.transform.GetComponent<AIController>()!=null)
        {
            aiHit = hit.transform.GetComponent<AIController>();
            aiHit.GetComponent<AIAnimator>().GetMeleed();
        }

    }
}
