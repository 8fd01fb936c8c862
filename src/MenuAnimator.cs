/*
 * Switches the menu between its main view and the character and weapon views, and locks the
 * main-screen buttons while a change runs. Start shows the main view with its buttons locked, then
 * unlocks them 0.7 s later. Opening or closing a view starts a coroutine that restarts the fade
 * object, waits 0.1 s, then toggles the view objects. Closing ends by showing the main view and
 * its buttons again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using AdvancedInspector;

public class MenuAnimator : MonoBehaviour {
	[Tab(TabEnum.First)]
	public GameObject fade_AnimatorGO;
	[Tab(TabEnum.First)]
	public GameObject mainViewGO,  primaryWeaponViewGO, secondWeaponViewGO, characterViewGO;

	[Tab(TabEnum.Second)]
	public List<Button> mainScreenMenuButton;

	[Tab(TabEnum.Second)]
	public List<Button> p_WepScreenMenuButton;

	[Tab(TabEnum.Second)]
	public List<Button> s_WepScreenMenuButton;
	[Tab(TabEnum.Second)]
	public List<Button> charScreenMenuButton;

	
	Animator fade_Animator;
	// Use this for initialization
	void Awake () {
	}
	void Start () {
		OpenMainScreen(true);
		EnableButtons(false);
		// Invoke finds the method by its name string, so renaming enableButtons means the buttons
		// never unlock.
		Invoke ("enableButtons", .7f);

		fade_Animator = fade_AnimatorGO.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void enableButtons() {
		EnableButtons(true);
	}
	void ShowFadeGO() {
		// Deactivating and then reactivating makes an Animator on the fade object start its
		// default state again, even when the object was already active.
		fade_AnimatorGO.SetActive(false);
		fade_AnimatorGO.SetActive(true);
	}

	/// <summary>
	/// The main view and its buttons always share one on/off value, so the buttons are not
	/// clickable while the view is hidden.
	/// </summary>
	void OpenMainScreen(bool opeen) {
		EnableButtons(opeen);
		mainViewGO.SetActive(opeen);
	}

	void EnableButtons(bool enable) {
		for (int i =0; i < mainScreenMenuButton.Count; i ++) {
			mainScreenMenuButton[i].interactable = enable;
		}
	}

	void Enable_p_Wep_Buttons(bool enable) {
		for (int i =0; i < p_WepScreenMenuButton.Count; i ++) {
			p_WepScreenMenuButton[i].interactable = enable;
		}
	}

	void Enable_s_Wep_Buttons(bool enable) {
		for (int i =0; i < s_WepScreenMenuButton.Count; i ++) {
			s_WepScreenMenuButton[i].interactable = enable;
		}
	}

	void Enable_char_Wep_Buttons(bool enable) {
		for (int i =0; i < charScreenMenuButton.Count; i ++) {
			charScreenMenuButton[i].interactable = enable;
		}
	}

	public void OpenCharacterMenu(int viewType, int wep) {
		StartCoroutine(OpenCharacterView(viewType, wep));
	}

	/// <summary>
	/// Swaps weapon views at once, with no fade or wait. A wep of 1 picks the secondary view and
	/// any other value picks the primary, the same rule OpenCharacterView uses.
	/// </summary>
	public void QuickWeaponOpen(int wep) {
		if (wep == 1) {
				secondWeaponViewGO.SetActive(true);
				primaryWeaponViewGO.SetActive(false);
		}else {
				primaryWeaponViewGO.SetActive(true);
				secondWeaponViewGO.SetActive(false);
		}
	}
	public void CloseCharacterMenu(int viewType) {
		StartCoroutine(CloseCharacterView(viewType));
	}

	IEnumerator OpenCharacterView(int viewType, int wep) {
		OpenMainScreen(false);
		ShowFadeGO();

		// Views change 0.1 s after the fade restarts. When viewType is CHARACTER_MENU only the
		// character view opens and wep is ignored.
		yield return new WaitForSeconds(.1f);
		if (viewType == (int)UI_TYPE.CHARACTER_MENU) {
			characterViewGO.SetActive(true);
		}else {
			if (wep == 1) {
				secondWeaponViewGO.SetActive(true);
				primaryWeaponViewGO.SetActive(false);
			}
			else {
				primaryWeaponViewGO.SetActive(true);
				secondWeaponViewGO.SetActive(false);
			}
		}



	}
	IEnumerator CloseCharacterView(int viewType) {
		ShowFadeGO();
		yield return new WaitForSeconds(.1f);
		if (viewType == (int)UI_TYPE.CHARACTER_MENU) {
			characterViewGO.SetActive(false);
		}else {
			// Any viewType other than the character one hides both weapon views, because either
			// may be the one that is open.
			secondWeaponViewGO.SetActive(false);
			primaryWeaponViewGO.SetActive(false);
		}
		
		// The main view comes back only after the other views are hidden. The last wait only
		// delays the end of the coroutine.
		OpenMainScreen(true);
		yield return new WaitForSeconds(.1f);

	}
}
