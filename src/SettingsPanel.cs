/*
 * Enabling the panel opens the "Form" motion through EMMotionManager, and disabling it sets that
 * motion to closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {

	public EMOpenCloseMotion formMotion;

	public GameObject saveDate;

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable () {
		Open ();	
	}

	void OnDisable() {
		Close ();
	}

	void Open() {
		EMMotionManager.Open ("Form");
	}

	void Close() {
		EMMotionManager.SetStateToClose ("Form");
	}
}
