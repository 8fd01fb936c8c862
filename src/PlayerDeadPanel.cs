/*
 * Drives the death screen. PlayerDead hides the store prompt and every disableGO entry, then shows
 * the revive view when revivals remain, or the done view otherwise. A revive hides the revive
 * view, restores gameUIGO and calls SceneHelper's RevivePlayer; the gem path first charges 10
 * gems.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerDeadPanel : MonoBehaviour {

	public GameObject gameUIGO, controlUIGO, playerRevivorGO, doneGO;

	public List <GameObject> disableGO;

	public GameObject headToStoreGO;
	public Menu_UI_IAP _iap;

	public Text deadAmount;

	public void PlayerDead(int revivalCount) {
		headToStoreGO.SetActive (false);
		for (int i = 0; i < disableGO.Count; i++) {
			disableGO [i].SetActive (false);
		}
		// A count of zero or less goes straight to Done.
		if (revivalCount > 0) {
			CanRevive (revivalCount);
		} else {
			Done ();
		}
	}

	/// <summary>
	/// Revives with no charge and no check in this method.
	/// </summary>
	public void RevivePlayerAds() {
		playerRevivorGO.SetActive (false);
		gameUIGO.SetActive (true);
		SceneHelper.GetInstance ().RevivePlayer ();
		SoundManager.PlayUISound (UISoundTab.Success);
	}

	public void RevivePlayer() {
		if (ResourceManager.GetInstance ().canBuyWithGem (10)) {
			playerRevivorGO.SetActive (false);
			gameUIGO.SetActive (true);
			SceneHelper.GetInstance ().RevivePlayer ();
			ResourceManager.GetInstance ().removeGem (10);
			SoundManager.PlayUISound (UISoundTab.Success);
		} else {
			// On a gem shortfall the revive view stays up and the store prompt appears; OpenStore
			// hides it before opening the IAP panel.
			headToStoreGO.SetActive (true);
			SoundManager.PlayUISound (UISoundTab.Error);
		}
	}

	public void CanRevive(int revivalCount) {
		deadAmount.text = revivalCount.ToString ();
		gameUIGO.SetActive (false);
		doneGO.SetActive (false);
		playerRevivorGO.SetActive (true);
	}

	public void Done() {
		gameUIGO.SetActive(false);
		playerRevivorGO.SetActive (false);
		doneGO.SetActive (true);
	}

	public void OpenStore() {
		headToStoreGO.SetActive (false);
		_iap.OpenIAP_Panel ();
	}

	public void GoHome() {
		SceneHelper.GetInstance ().Quit ();
	}
}
