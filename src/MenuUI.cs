/*
 * Keeps the menu's text labels in step with resource, sound and selection state. Start subscribes
 * RepreshFromResource to ResourceManager.OnRepresh and OnDestroy removes it, so the gold and gem
 * texts refresh on each event and a destroyed component is not called. The music and sound toggles
 * flip the setting in SoundManager first, then read it back for the ON/OFF label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AdvancedInspector;

public class MenuUI : MonoBehaviour {

	[Header("\t Texts")]
	[Tab(TabEnum.First)]
	public Text musicText;

	[Tab(TabEnum.First)]
	public Text soundText;

	[Tab(TabEnum.First)]
	public Text characterName;
	[Tab(TabEnum.First)]
	public Text weaponName;
	[Tab(TabEnum.First)]
	public Text gemAmount;
	[Tab(TabEnum.First)]
	public Text goldAmount;


	[Tab(TabEnum.Second)]
	public GameObject[] shopPanels;
	[Tab(TabEnum.Second)]
	public GameObject[] tabButtons;

	[Tab(TabEnum.Second)]
	public List<MenuUIButton> weaponButtons;
	[Tab(TabEnum.Second)]
	public MenuUIButton[] characterButtons;

	[Tab(TabEnum.Third)]
	public GameObject UnlockPanelGO;

	[Tab(TabEnum.Third)]
	public MenuManager menuManager;

	[Tab(TabEnum.Four)]
	public Transform weaponButtonHolder;
	// Use this for initialization
	void Start () {
		ResourceManager.OnRepresh += RepreshFromResource;
		// Called once directly so the labels are filled before any event fires.
		RepreshFromResource();
	}

	public void rephreshName() {
		characterName.text = CharacterManager.GetInstance().currentCharacter;
		weaponName.text = CharacterManager.GetInstance().getCurrentWeapon(0);
	}

	[Tab(TabEnum.Third), Inspect]
	public void GetWeaponButton () {
		weaponButtons = new List<MenuUIButton>();
		for (int i =0; i < weaponButtonHolder.childCount; i ++) {
			weaponButtons.Add(weaponButtonHolder.GetChild(i).GetComponent<MenuUIButton>());
		}
	}

	void OnDestroy() {
		ResourceManager.OnRepresh -= RepreshFromResource;
	}

	public void RepreshFromResource() {
		goldAmount.text = ResourceManager.GetInstance().getGold().ToString();
		gemAmount.text = ResourceManager.GetInstance().getGem().ToString(); 
	}

	public void ToggleMusic() {
		SoundManager.GetInstance().ToggleMusic();
		musicText.text = SoundManager.GetInstance().getMusicOn()? "ON" : "OFF";
	}

	public void ToggleSound() {
		SoundManager.GetInstance().ToggleSound();
		soundText.text = SoundManager.GetInstance().getSoundOn()? "ON" : "OFF";
	}

	void RephreshAudioUI() {

	}

	public void UnlockRandomCharacter() {
		string unlockName =  CharacterManager.GetInstance().unlockRandomCharacter();
		if (string.IsNullOrEmpty(unlockName)) {
			return;
		}
	}
}
