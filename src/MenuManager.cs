/*
 * Drives the 3D menu scene. It shows the chosen character model and activates the chosen weapon
 * models. It reparents the weapon holders and holsters onto the character's bones and passes the
 * weapon's hand targets to the character's IK component. Selection lives in the index fields.
 * SetMenuCharacter must run before SetPrimaryMenuWeapon so that currentAnimator exists, and each
 * setter finishes with RephressHandPosition so the IK follows the latest pair. Names from
 * CharacterManager are matched against the inspector lists by exact string. The class also turns
 * the model from a touch pad, starts music with retries and swaps a lookup-texture effect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AdvancedInspector;
/// <summary>
/// Pairs a weapon name with its scene model and with the animator controller the character uses
/// while holding it.
/// </summary>
[System.Serializable]
public class menuWeapon {
	public string weaponName;
	public GameObject weaponGO;
	public RuntimeAnimatorController animControl;
}
[System.Serializable]
public class menuCharacter {
	public string characterName;
	public GameObject characterGO;

	public override string ToString () {
		return characterName;
	}
}
public class MenuManager : MonoBehaviour {

	[Tab(TabEnum.First)]
	public List<menuCharacter> allCharacters;

	[Tab(TabEnum.First)]
	public List<menuWeapon> allWeapons;

	[Tab(TabEnum.First)]
	public List<Transform> HolsterPoint;
	[Tab(TabEnum.First)]
	public List<Transform> WeaponHolder;
	[Tab(TabEnum.First)]
	public List<Vector3> holsterOffset;

	[Tab(TabEnum.Second)]
	public GameObject weaponSystem;

	[Tab(TabEnum.Second)]
	public MenuManagerUI uiManager;

	[Tab(TabEnum.Third)]
	public Transform playerTransform;

	[Tab(TabEnum.Third)]
	public float rotateSpeed = 5;

	[Tab(TabEnum.Third)]
	public MenuUI _UI;
	/// <summary>
	/// The last controller set by SetPrimaryMenuWeapon. SetMenuCharacter applies it again so a
	/// newly shown character keeps the held weapon's animations.
	/// </summary>
	RuntimeAnimatorController _currentRuntimeAnimator;
	GameObject currentCharacter;
	Animator currentAnimator;
	string selectedCharacter, selectedWeapon;
	int selectedAttachment;
	/// <summary>
	/// These are indices into allCharacters and allWeapons. They stay 0 until a setter assigns
	/// them.
	/// </summary>
	int selectedWeaponIndex, selectedSecondaryWeaponIndex, selectedCharacterIndex, weaponPointIndex;

	[Tab(TabEnum.Four)]
	public List<Transform> _weptransformHolder ;
	[Tab(TabEnum.Four)]
	public Transform UIWeaponHolder;
	[Tab(TabEnum.Four)]
	public CharacterManager _man;

	[Tab(TabEnum.Four)]
	public Transform allcharGO;

	[Tab(TabEnum.Four)]
	public CharacterManager charManager;

	[Tab(TabEnum.Five)]
	public AudioSource _audioSource;
	[Tab(TabEnum.Five)]
	public List<Texture2D> allTex;
	[Tab(TabEnum.Five)]
	public Colorful.LookupFilter3D _effect;
	// Use this for initialization
	void Awake () {
		Invoke("playMusic", .1f);
	}
	void Start () {

		// Restores the saved character and both weapons only when a save exists and the game-state
		// flag is false. Each restore goes through CharacterManager, not through the menu setters
		// here.
		if (PersistenceManager.GetInstance().SaveGameExists() && !GameSceneManager.GetInstance().getGameState()) {
			setCharacterWithString(CharacterManager.GetInstance().currentCharacter);
			setWeaponWithString(CharacterManager.GetInstance().getCurrentWeapon(0));//primary
			setSecondaryWeaponWithString(CharacterManager.GetInstance().getCurrentWeapon(1));//secondary
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (playerTransform != null) {
			// The axis value times rotateSpeed gives degrees per frame. For example, an axis of
			// 0.5 with a speed of 5 turns the model 2.5 degrees about Y, with the sign flipped.
			float horizontal = TouchControlsKit.TCKInput.GetAxis("RotatePad", "Horizontal") * rotateSpeed;
			playerTransform.Rotate(new Vector3(0, - horizontal, 0));
		}
	}

	void playMusic()
	{
		// Schedules itself again every 0.1 s until SoundManager.PlayMusic reports success.
		if (!SoundManager.PlayMusic(_audioSource)) {
					Invoke("playMusic", .1f);
				}
	}
	void setCharacterWithString(string characterName) {
		CharacterManager.GetInstance().SetCharacter(characterName);
	}
	void setWeaponWithString(string weaponName) {
		CharacterManager.GetInstance().SetWeapon(weaponName);
	}
	void setSecondaryWeaponWithString(string weaponName) {
		CharacterManager.GetInstance().SetSecondaryWeapon(weaponName);
	}

	public void RephressHandPosition() {
		// Reads the flags of the selected primary weapon. IK is switched off only when the weapon
		// uses neither IK nor a grip.
		bool useik = allWeapons[selectedWeaponIndex].weaponGO.GetComponent<WeaponHelper>().useIK;
		bool usinggrip = allWeapons[selectedWeaponIndex].weaponGO.GetComponent<WeaponHelper>().usingGrip;
		if (!useik && !usinggrip) {
			allCharacters [selectedCharacterIndex].characterGO.GetComponent<AnimationIK>().useIk = false;
		}
		else {

			if (!usinggrip) {
				allCharacters [selectedCharacterIndex].characterGO.GetComponent<AnimationIK>().SetUP(allWeapons[selectedWeaponIndex].weaponGO.GetComponent<WeaponHelper>().handPosition);
			}
			// The grip wins: when both flags are set, the first branch is skipped and
			// gripHandPosition is passed to SetUP.
			if (usinggrip) {
				allCharacters [selectedCharacterIndex].characterGO.GetComponent<AnimationIK>().SetUP(allWeapons[selectedWeaponIndex].weaponGO.GetComponent<WeaponHelper>().gripHandPosition);
			}
		}
	}

	public void SetMenuCharacter(string _characterName) {
		// Every character is hidden first. If names repeat, the last matching entry becomes the
		// selected one.
		int index = -1;
		for (int i =0 ; i < allCharacters.Count; i ++) {
			allCharacters[i].characterGO.SetActive(false);
			if (allCharacters[i].characterName == _characterName) {
				index = i;
				selectedCharacterIndex = i;
			}
		}


		allCharacters[index].characterGO.SetActive(true);
		currentCharacter = allCharacters[index].characterGO;
		currentAnimator = currentCharacter.GetComponent<Animator>();
		if (_currentRuntimeAnimator != null) {
			// Applies the held weapon's controller to the newly shown model, going through null
			// first as SetPrimaryMenuWeapon also does.
			currentAnimator.runtimeAnimatorController =  null;
			currentAnimator.runtimeAnimatorController = _currentRuntimeAnimator;
		}
		
		// The holster offsets are fixed local values for these bones: holster 0 sits on the spine
		// and holster 1 on the right leg.
		HolsterPoint[0].parent = SearchHierarchyForBone(allCharacters[selectedCharacterIndex].characterGO.transform, "Character_Spine1");
		HolsterPoint[0].localPosition = new Vector3(.09f, .05f, -.42f);
		HolsterPoint[0].localRotation = Quaternion.Euler(new Vector3(349.5f, 80.16f, 85.47f));
		
		HolsterPoint[1].parent = SearchHierarchyForBone(allCharacters[selectedCharacterIndex].characterGO.transform, "Character_RightLeg");
		HolsterPoint[1].localPosition = new Vector3(.257f, .203f, -.089f);
		HolsterPoint[1].localRotation = Quaternion.Euler(new Vector3(358.12f, 156.39f, 79.03f));



		SetPrimaryWeapon();
		RephressHandPosition();
		uiManager.SetUIName(UIName.characterName, _characterName);
	}

	public void SetSecondaryMenuWeapon(string weaponName) {

		for (int i =0; i < allWeapons.Count; i ++) {
			// Hides every weapon that is not CharacterManager's stored primary or secondary. The
			// secondary index comes from the stored name, and weaponName only sets the label.
			if (allWeapons[i].weaponName != CharacterManager.GetInstance().getCurrentWeapon(0) && allWeapons[i].weaponName != CharacterManager.GetInstance().getCurrentWeapon(1)) { 
				allWeapons[i].weaponGO.SetActive(false) ;
			}else if (allWeapons[i].weaponName == CharacterManager.GetInstance().getCurrentWeapon(1)) { 
				selectedSecondaryWeaponIndex = i;
				allWeapons[i].weaponGO.SetActive(true) ;
			}
		}
		HolsterSecondaryWeapon();
		RephressHandPosition();
		uiManager.SetUIName(UIName.SecondaryWeapon, weaponName);

	}
	public void SetPrimaryMenuWeapon(string weaponName) {
		int weaponIndex = 0;
		// Hides weapons outside the stored pair and picks, among the ones kept, the index whose
		// name equals weaponName. A weaponName outside the stored pair leaves weaponIndex at 0.
		for (int i =0; i < allWeapons.Count; i ++) {
			if (allWeapons[i].weaponName != CharacterManager.GetInstance().getCurrentWeapon(0) && allWeapons[i].weaponName != CharacterManager.GetInstance().getCurrentWeapon(1)) { 
				allWeapons[i].weaponGO.SetActive(false) ;
			}else 
			if (allWeapons[i].weaponName == weaponName) { 
				weaponIndex = i;
			}
		}
		selectedWeaponIndex = weaponIndex;
		allWeapons[weaponIndex].weaponGO.SetActive(true);
		// The weapon's controller becomes the character's and is remembered for later character
		// switches.
		currentAnimator.runtimeAnimatorController =  null;
		_currentRuntimeAnimator = allWeapons[weaponIndex].animControl;
		currentAnimator.runtimeAnimatorController = allWeapons[weaponIndex].animControl;
		uiManager.SetUIName(UIName.PrimaryWeapon, weaponName);
		RephressHandPosition();
		SetPrimaryWeapon();
	}
	public void setMenuAttachment(int type, bool show, int index) {
		
		// An index of 0 targets the primary weapon and any other value targets the secondary. type
		// is cast to attachmentType.
		int weaponIndex = index == 0 ? selectedWeaponIndex : selectedSecondaryWeaponIndex;
		allWeapons[weaponIndex].weaponGO.GetComponent<WepAttachmentComponent>().showAttachment((attachmentType)type, show);
	}

	public void SetPrimaryWeapon() {
		WeaponHolder [0].parent = SearchHierarchyForBone(allCharacters[selectedCharacterIndex].characterGO.transform, "Character_RightHand");
		WeaponHolder [0].localPosition = new Vector3 (.000000927f, -.000000854f, .000000873f);
		WeaponHolder [0].localRotation = Quaternion.Euler(new Vector3(3.07f, 175.05f, 354.86f));
		WeaponHolder [0].localScale = new Vector3 (1.3f, 1.3f, 1.3f);
	}

	public void HolsterSecondaryWeapon() {
		// Holder 1 rides on the leg holster at holsterOffset[1], so HolsterPoint and holsterOffset
		// each need at least two entries.
		WeaponHolder [1].parent = HolsterPoint [1];
		WeaponHolder [1].localPosition = holsterOffset [1];
		WeaponHolder [1].localScale = new Vector3 (.8f, .8f, .8f);
		WeaponHolder [1].localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Depth-first search that checks current before its children. Returns the first transform with
	/// a matching name, or null when none matches.
	/// </summary>
	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		if (current.name == name) return current;
		
		for (int i = 0; i < current.childCount; ++i)
		{
			Transform found = SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// A value of 0 turns the lookup effect off. Any other value uses allTex at that same index, so
	/// allTex[0] is never applied.
	/// </summary>
	public void setEffect(int i) {
		if (i == 0)	{
			_effect.enabled = false;
			_effect.LookupTexture = null;
		}else {
			_effect.enabled = true;
			_effect.LookupTexture = allTex[i];
		}
	}

	/// <summary>
	/// Inspector button that rebuilds allCharacters in charManager's order. It keeps only
	/// characters that have a child of the same name under allcharGO and uses the first such child.
	/// </summary>
	[Inspect, Tab(TabEnum.Four)]
	public void getChar()
	{
		allCharacters.Clear();


		List<Character> list = charManager.allCharacters;

		for (int i = 0; i < list.Count; i++) {

			for (int j =0; j < allcharGO.childCount; j ++) {
				if (list[i].name == allcharGO.GetChild(j).name) {
					menuCharacter _char = new menuCharacter();
					_char.characterName = list[i].name;
					_char.characterGO = allcharGO.GetChild(j).gameObject;
					allCharacters.Add(_char);
					break;
				}
			}
		}

	}
}
