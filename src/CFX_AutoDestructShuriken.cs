/*
 * Checks the particle system and its children every half second and, once none is alive,
 * deactivates or destroys the object. The check restarts on each enable.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;

	void OnEnable(){
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true)) {
				if(OnlyDeactivate) {
					gameObject.SetActive(false);
				} else {
					Destroy(gameObject);
				}
				break;
			}
		}
	}
}
