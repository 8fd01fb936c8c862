using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Photon;
using ExitGames.Client.Photon;

public class MP_WeaponSelectionManager : MP_SelectionManager {

	// Use this for initialization
	new void Start () {
	
		base.Start ();
	}
	
	// Update is called once per frame
	new void Update () {
	
		base.Update ();
	}
}
