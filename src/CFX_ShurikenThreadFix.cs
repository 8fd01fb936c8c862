/*
 * On each enable, switches off emission on every particle system in this hierarchy, waits one
 * frame, then turns emission back on and replays each one with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	
	ParticleSystem[] systems;
	
	void OnEnable(){
		systems = GetComponentsInChildren<ParticleSystem>();
		
		foreach (var system in systems){
			system.enableEmission = false;
		}
		
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame(){
		yield return null;
		
		foreach (var system in systems){
			system.enableEmission = true;
			system.Play(true);
		}
	}
}
