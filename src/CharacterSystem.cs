/*
 * Sets up the playable character and its two weapons, then handles weapon switching, reloading,
 * buying ammo and attachments. SetCharacter must run first: it keeps only the chosen character,
 * caches the player, IK and holder components, places the holsters and hand, fetches and
 * initializes the guns, and selects slot 0. Later calls use currentGun, _gmPlayer, playerIK and
 * wepManager.allGuns at indices 0 and 1, which that setup provides. Reload and out-of-ammo
 * displays are toggled on the scene helper singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using AdvancedInspector;

/// <summary>
/// Pairs a character name with its scene object; ToString returns the name, so it displays by name.
/// </summary>
[System.Serializable]
public class GameCharacter {
	public GameObject playerGO;
	public string name;
	public override string ToString(){
		return name;
	}
}

public class CharacterSystem : MonoBehaviour {

    public List<GameObject> characters;
    public List<GameCharacter> allCharacters;
	public CharacterAnimator charAnimator;
	public WeaponManager wepManager;
	public CharacterManager charManager;
	public MovementController _moveControl;
	public Transform allcharGO;
	public GameObject weaponSystem;
	/// <summary>
	/// Set by SetCharacter: element 0 is the primary weapon name and element 1 the secondary.
	/// </summary>
	string[] allWeaponName = new string[2];
	AnimationIK playerIK;
	WeaponHolder wepHolder;
	Gun currentGun;
	GamePlayer _gmPlayer;
	public string weaponName;
    int _charIndex = -1;
	public int index;

	public void SetCharacter(string characterName, string[] weaponNames) {
		List<GameCharacter> characterTemp = new List<GameCharacter>();

		// weaponNames needs at least two names: element 0 is the primary and element 1 is the
		// secondary.
		allWeaponName = weaponNames;
        int index = 0;
        _charIndex = index;

        // Every object is hidden first, because Unity's Destroy takes effect only at the end of
        // the frame. Non-matching objects are destroyed and matches are kept, so afterwards the
        // list holds only matches and index 0 is the chosen character.
        for (int i = 0; i < allCharacters.Count; i++) {
			allCharacters[i].playerGO.SetActive(false);
            if (allCharacters[i].name == characterName) {
				characterTemp.Add(allCharacters[i]);
			} else
            {
				Destroy(allCharacters[i].playerGO);
            }
		}
		allCharacters.Clear();
		allCharacters = characterTemp;
		_gmPlayer = GetComponent<GamePlayer>();
		playerIK = allCharacters[index].playerGO.GetComponent<AnimationIK>();
		wepHolder = weaponSystem.GetComponent<WeaponHolder>();

		// playerIK and wepHolder must be cached above before this call and the holster setup can
		// use them.
		wepManager.setAnimHelper(playerIK,allCharacters[index].playerGO.transform,this);
		
		wepHolder.ClearWeaponSet(allWeaponName[0],allWeaponName[1]);
		Transform spine = SearchHierarchyForBone(allCharacters[index].playerGO.transform,"Character_Spine");
		// Slot 0, the primary, hangs on the spine bone; slot 1, the secondary, hangs on the right
		// upper leg, each with a fixed local offset.
		wepHolder.SetHolsterPosition(0,spine,new Vector3(0,0.626f,-0.275f));

		Transform holster = SearchHierarchyForBone(allCharacters[index].playerGO.transform,"Character_RightUpLeg");
		wepHolder.SetHolsterPosition(1,holster,new Vector3(0.22f,-0.085f,0));

		Transform hand = SearchHierarchyForBone(allCharacters[index].playerGO.transform,"Character_RightHand");
		wepHolder.setToHand(hand);

		// allGuns must be assigned here, before InitializeWeapon and SelectWeapon index it.
		wepManager.allGuns = wepHolder.getAllGun();


		charAnimator.SetAnimator(allCharacters[0].playerGO.GetComponent<Animator>());
		allCharacters[0].playerGO.SetActive(true);

		InitializeWeapon();

		SelectWeapon(0);
		rephressAttachment();
    }

	void InitializeWeapon(){
		for (int i = 0 ; i < 2 ; i ++){
			// Slot i takes its weapon info from the manager singleton, with 0 as primary and 1 as
			// secondary, so allGuns needs two entries.
			WeaponInfo info = CharacterManager.GetInstance().getWeapon(i).weaponInfo;
			wepManager.allGuns[i].SetupWeapon(info,this,wepManager);
		}
	}

	/// <summary>
	/// Passing true hides the ammo display and shows the reload display; passing false reverses
	/// them.
	/// </summary>
	public void Reloading(bool begining){
		SceneHelper.GetInstance().ammoHolder.SetActive(!begining);
		SceneHelper.GetInstance().reloadHolder.SetActive(begining);
	}

	public void OutofAmmo(bool _outOfAmmo){
		// When out of ammo, one of two ammo-holder children is shown depending on whether 200 EXP,
		// BuyAmmo's first price, is affordable. The ammo and out-of-ammo displays are then swapped
		// accordingly.
		if (_outOfAmmo){
			if (_gmPlayer.canBuyWithEXP(200)){ 
				SceneHelper.GetInstance().ammoHolderIndex[0].SetActive(true);
				SceneHelper.GetInstance().ammoHolderIndex[1].SetActive(false);
			} else {
				SceneHelper.GetInstance().ammoHolderIndex[0].SetActive(false);
				SceneHelper.GetInstance().ammoHolderIndex[1].SetActive(true);
			}
		}
		SceneHelper.GetInstance().ammoHolder.SetActive(!_outOfAmmo);
		SceneHelper.GetInstance().outOfAmmoHolder.SetActive(_outOfAmmo);
	}

	public void SelectWeapon(int index){
		// Leaves everything unchanged while the weapon manager forbids switching.
		if (!CanSwitchWeapon())
            return;

		Gun newGun = wepHolder.SetWeapon(index);
		currentGun = newGun;

		// Index 0 reads the primary's attachment 0; any other index is treated as the secondary.
		bool usingGrip = index == 0 ? _gmPlayer.p_usesAttachment(0) : _gmPlayer.s_usesAttachment(0);
		wepManager.SelectWeapon(newGun);
		
		// IK goes to the weapon's hand position or is turned off. If a grip applies, the second
		// SetUP below replaces that target with the grip hand position.
		if (wepManager.currentGun.GetComponent<WeaponHelper>().useIK) {
			playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().handPosition);
        } else {
			playerIK.useIk = false;
		}

		if (usingGrip && wepManager.currentGun.GetComponent<WeaponHelper>().usingGrip){
			playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().gripHandPosition);
		}

		// Swaps the animator controller after the holder has changed the active weapon.
		charAnimator.ChangeAnimator(wepHolder.getAnimatorController());

		_gmPlayer.setWeapon(index);
	}

	public void ReloadWeapon(){
		// Reloading is allowed only when switching is allowed.
		if (CanSwitchWeapon())
			currentGun.ReloadGun();
	}
	
	public void BuyAmmo(){
		// EXP is tried first at 200, then gold at 100, and otherwise the error sound plays. A
		// refill sets the reserve to base plus one clip, for example base 90 and clip 30 give 120,
		// then reloads.
		if (_gmPlayer.canBuyWithEXP(200)){
			_gmPlayer.RemoveEXP(200);
			currentGun.ammoReserve = currentGun.BaseAmmoReserve + currentGun.roundsPerClip;
			OutofAmmo(false);
			currentGun.ReloadGun();
			SoundManager.PlayUISound(UISoundTab.Success);
		} else if (ResourceManager.GetInstance().canBuyWithGold(100)){
			ResourceManager.GetInstance().removeGold(100);
			currentGun.ammoReserve = currentGun.BaseAmmoReserve + currentGun.roundsPerClip;
			OutofAmmo(false);
			currentGun.ReloadGun();
			SoundManager.PlayUISound(UISoundTab.Success);
		} else {
			SoundManager.PlayUISound(UISoundTab.Error);
		}
	}
	private void rephressAttachment(){
		WepAttachmentComponent att1 = wepManager.allGuns[0].transform.GetComponent<WepAttachmentComponent>();
		// Casts 0 through 4 to attachmentType and hides each of those five attachments on both
		// guns.
		for (int  i = 0 ; i < 5 ; i ++){
			att1.showAttachment((attachmentType) i,false);
		}
		WepAttachmentComponent att2 = wepManager.allGuns[1].transform.GetComponent<WepAttachmentComponent>();
		for (int  i = 0 ; i < 5 ; i ++){
			att2.showAttachment((attachmentType) i,false);
		}
	}
	public void p_SetAttachment(attachmentType _index){
		// Grip use is read before setAttachment runs. The grip IK applies only if the primary is
		// the current gun, the player uses the grip and the weapon supports it; ProcessAttachment
		// then tunes slot 0.
		bool usingGrip = _gmPlayer.p_usesAttachment(0);
		WepAttachmentComponent att = wepManager.allGuns[0].transform.GetComponent<WepAttachmentComponent>();
		att.setAttachment(_index);
		if (_index == attachmentType.GRIP && currentGun == wepManager.allGuns[0] && usingGrip && wepManager.currentGun.GetComponent<WeaponHelper>().usingGrip){
			playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().gripHandPosition);
		}
		ProcessAttachment(_index,0);
	}

	private void ProcessAttachment(attachmentType att, int i){
		// Applies stat changes for the given attachment to gun i; any other type changes no stats.
		// The current gun's crosshair is refreshed every time, even when gun i is not the current
		// gun.
		switch (att){
			case attachmentType.GRIP:
				wepManager.allGuns[i].changeSpread(2f,1f);
				wepManager.allGuns[i].changeSpreadSpeed(2f);
				wepManager.allGuns[i].DecreaseKick(0.2f);
				break;
			case attachmentType.SCOPE:
				wepManager.allGuns[i].SetScope();
				break;
			case attachmentType.EXTENDEDMAG:
				// Adds one clip's size, for example a 30-round clip gains 30.
				wepManager.allGuns[i].IncreaseMag(wepManager.allGuns[i].roundsPerClip);
				break;
			case attachmentType.COMPENSATOR:
				wepManager.allGuns[i].changeSpreadSpeed(1.5f);
				wepManager.allGuns[i].DecreaseKick(0.1f);
				break;
			case attachmentType.STOCK:
				wepManager.allGuns[i].changeSpread(0.5f,2f);
				break;
		}
		wepManager.currentGun.InitializeCrossHair();
	}
	
	public void s_SetAttachment(attachmentType _index){
		// Mirrors p_SetAttachment for the secondary, slot 1.
		bool usingGrip = _gmPlayer.s_usesAttachment(0);
		WepAttachmentComponent att = wepManager.allGuns[1].transform.GetComponent<WepAttachmentComponent>();
		att.setAttachment(_index);
		if (_index == attachmentType.GRIP && currentGun == wepManager.allGuns[1] && usingGrip && wepManager.currentGun.GetComponent<WeaponHelper>().usingGrip){
			playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().gripHandPosition);
		}
		ProcessAttachment(_index,1);
	}
	public bool CanSwitchWeapon() {
        return wepManager.canSwitchGun();
    }

	public Transform SearchHierarchyForBone (Transform current, string name) {
		// Depth-first: checks this node, then each child in order, and returns the first exact
		// name match or null when there is none.
		if (current.name == name) {
			return current;
		}
		for (int i = 0; i < current.childCount; ++i) {
			Transform found = SearchHierarchyForBone (current.GetChild (i), name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	[Inspect, Tab(TabEnum.Four)]
	public void getChar(){
		// Same pairing as the menu class: the first matching child per character is kept, and
		// characters without a matching child are omitted.
		allCharacters.Clear();
		List<Character> chars = charManager.allCharacters;
		for (int i  = 0 ; i < chars.Count ; i ++){
			for (int j = 0 ; j < allcharGO.childCount ; j ++){
				if (chars[i].name == allcharGO.GetChild(j).name){
					GameCharacter character = new GameCharacter();
					character.name = chars[i].name;
					character.playerGO = allcharGO.GetChild(j).gameObject;
					allCharacters.Add(character);
					break;
				}
			}
		}
	}

}
