/*
 * Runs a horizontally scrolled carousel of MP_Selectable items. Each frame, Reposition finds the
 * item whose world x is nearest m_Center and makes it the selection. On a change, it updates the
 * name text, plays a UI sound and, when updateSliders is set, refreshes the stats. When no drag is
 * in progress, the scroll panel eases toward the selected item, which grows toward resizeWeight
 * while the others return to normal size; StartDrag and EndDrag turn this off and on. PositionOn
 * jumps straight to a named item, and the other methods push lock state, button state, cost and
 * attachment visibility onto the items.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class MP_SelectionManager : MonoBehaviour {

	[Header("Dispaly UI")]
	public Text m_SelectionNameText;
	public Text costText;
	public Shader defaultShader;
	public Shader greyShader;

	[Header("Scroll Info UI")]
	[Space(5)]
	public RectTransform m_ScrollPanel;
	public RectTransform m_Center;

	[Space(5)]
	[Header("UI Button")]
	public GameObject[] selectButton;

	[Space(5)]
	[Header("Characters")]
	public MP_Selectable[] m_Characters;

	public bool updateSliders = true;
	public float resizeWeight = 2.0f;

	public Transform charHolder;
	private float[] distances;
	private float[] distReposition;
	private bool isDragging;
	private string selectedChar;
	private string selectedName = string.Empty;

	private int lastSelected = -1;
	private int imageDistance;
	private int selectedCharacter;
	private int imageLength;

	private Canvas pCanvas;


	void Awake () {
		// The distance arrays are sized once to the item count. m_Characters must hold at least
		// one item, because Start and Update index it directly.
		imageLength = m_Characters.Length;
		distances = new float[imageLength];
		distReposition = new float[imageLength];
	}

	public void Start () {

		if(m_Characters.Length > 1){
			// Spacing between the first two items, or the first item's own offset when there is
			// only one.
			imageDistance = (int)Mathf.Abs(m_Characters [1].GetComponent<RectTransform>().anchoredPosition.x - 
				m_Characters [0].GetComponent<RectTransform>().anchoredPosition.x);
		}else{
			imageDistance = (int)Mathf.Abs(m_Characters [0].GetComponent<RectTransform>().anchoredPosition.x);
		}

		pCanvas = GetComponent<Canvas> ();
	}

	public void Update () {

		Reposition ();

		if (!isDragging){
			if (m_Characters [selectedCharacter]) {

				// Easing the panel toward the negated item x cancels that item's anchored offset
				// and brings the item to the panel's origin.
				RepositionToCharacter (-m_Characters [selectedCharacter].GetComponent<RectTransform> ().anchoredPosition.x);
				AdjustSelectedImageSize ();

			}
		}
	}

	private string getClosestName(){

		// Same nearest-to-center search as Reposition, but without changing any state; on a tie,
		// the first item found wins.
		for (int i = 0; i < m_Characters.Length; i++) {

			distReposition [i] = m_Center.GetComponent<RectTransform> ().position.x - 
				m_Characters [i].GetComponent<RectTransform> ().position.x;
			distances [i] = Mathf.Abs(distReposition [i]);
		}

		float minDistance = Mathf.Min (distances);

		for (int a = 0; a < m_Characters.Length; a++) {

			if (minDistance == distances [a]) {

				return m_Characters [a].name;
			}
		}

		return null;
	}

	private void Reposition(){

		for (int i = 0; i < m_Characters.Length; i++) {

			distReposition [i] = m_Center.GetComponent<RectTransform> ().position.x - 
				m_Characters [i].GetComponent<RectTransform> ().position.x;
			distances [i] = Mathf.Abs(distReposition [i]);
		}

		float minDistance = Mathf.Min (distances);

		// The loop does not stop at a match, so on an exact tie the last matching item becomes
		// selected. lastSelected is updated after the check, so the name, sound and stats fire
		// once per change rather than every frame.
		for (int a = 0; a < m_Characters.Length; a++) {

			if (minDistance == distances [a]) {

				selectedCharacter = a;
				selectedName = m_Characters [a].name;
		
				if(selectedCharacter != lastSelected){

					m_SelectionNameText.text = m_Characters [selectedCharacter].selectionName;
					SoundManager.PlayUISound (UISoundTab.Neutral);

					if(updateSliders){
						SelectionUIManager.GetInstance ().updateStats (selectedName);
					}
				}

				lastSelected = selectedCharacter;
			}
		}
	}

	private void OnEnable(){
		
		if (updateSliders) {
			UpdateAllAttachments ();
		}
	}

	private void OnDisable(){

	}

	private void RepositionToCharacter(float position){

		// Each frame covers a fraction deltaTime×5 of the remaining gap. At 60 fps that fraction
		// is about 0.083, so a 300-unit gap shrinks by about 25 units in one frame.
		float newX = Mathf.Lerp (m_ScrollPanel.anchoredPosition.x, 
			position, Time.deltaTime * 5f);
		Vector2 newPosition = new Vector2 (newX, m_ScrollPanel.anchoredPosition.y);
		m_ScrollPanel.anchoredPosition = newPosition;
	}

	private void AdjustSelectedImageSize(){

		for (int i = 0; i < imageLength; i++) {

			RectTransform rt = m_Characters [i].GetComponent<RectTransform> ();

			// The 0.1 threshold stops lerping once a scale is close to its target.
			if (i != selectedCharacter && Mathf.Abs ((rt.localScale - Vector3.one).magnitude) > 0.1f) {

				rt.localScale = Vector3.Lerp (rt.localScale, Vector3.one, Time.deltaTime * 5f);
			}
		}

		// Every other item shrinks back toward 1 while the selected one grows toward resizeWeight;
		// with the default of 2 it ends about twice normal size.
		Vector3 resize = Vector3.one * resizeWeight;
		RectTransform selectedRect = m_Characters[selectedCharacter].GetComponent<RectTransform> ();

		if (Mathf.Abs ((selectedRect.localScale - resize).magnitude) > 0.1f) {
			selectedRect.localScale = Vector3.Lerp (selectedRect.localScale, resize, Time.deltaTime * 5f);
		}
	}

	public void StartDrag(){
		isDragging = true;
	}

	public void EndDrag(){
		isDragging = false;
	}

	public string getCurrentCharacter(){

		// Before the first Reposition sets selectedName, the closest item is computed on demand.
		if(string.IsNullOrEmpty(selectedName)){
			return getClosestName ();
		}

		return selectedName;
	}

	public void PositionOnCharacter(){

		PositionOn (MP_CharacterManager.GetInstance ().selectedCharacter.characterName);
		UpdateCharacterState ();
	}

	public void UpdateCharacterState(){

		UpdateSelectionState (MP_CharacterManager.GetInstance ().getPlayerState ());
	}

	public void PositionOnPrimaryWeapon(){
		
		PositionOn (MP_WeaponInfoManager.GetInstance ().selectedWeapon.primaryWeapon);
		UpdateWeaponState ();
	}

	public void PositionOnSecondaryWeapon(){

		PositionOn (MP_WeaponInfoManager.GetInstance ().selectedWeapon.secondaryWeapon);
		UpdateWeaponState ();
	}

	public void UpdateWeaponState(){

		UpdateSelectionState (MP_WeaponInfoManager.GetInstance ().getWeaponState ());
	}

	//this gets called from the manager when there has been a save
	//that was detected
	public void PositionOn(string selectName){

		bool exist = false;
		int index = -1;

		for (int i = 0; i < m_Characters.Length; i++) {

			// Items are matched by selectionName, and an unknown name leaves everything unchanged.
			if(m_Characters[i].selectionName == selectName){

				index = i;
				exist = true;
				break;
			}
		}

		if(!exist){

			return;
		}
			
		selectedChar = selectedName;
		selectedCharacter = index;

		// Unlike the eased scroll in Update, this snaps the panel at once. lastSelected is not
		// touched, so the next Reposition sees a new index and refreshes the text and stats.
		m_ScrollPanel.anchoredPosition = new Vector2 (-m_Characters [index].GetComponent<RectTransform> ().anchoredPosition.x,
			m_ScrollPanel.anchoredPosition.y);

	}

	public void SetButtonState(bool unlocked, bool selected){

		// Button 0 shows for an unlocked item that is not selected, button 1 for a locked item
		// that is not selected, and the optional button 2 for a selected unlocked item. A selected
		// locked item shows none of them.
		selectButton [0].SetActive (!selected && unlocked);
		selectButton [1].SetActive (!selected && !unlocked);

		if (selectButton.Length > 2 && selectButton [2] != null) {

			selectButton [2].SetActive (selected && unlocked);
		}
	}

	public void setCost(int amount){
		costText.text = amount.ToString ();
	}

	private void UpdateAllAttachments(){

		for(int i = 0; i < m_Characters.Length; i++){

			m_Characters [i].GetComponent<SelectableAttachmentGO> ().UpdateAttachment (getAttachmentBool (i));
		}
	}

	public void UpdateSelectionState(List<UnlockableState> seletable){

		for(int i = 0; i < seletable.Count; i++){

			for(int j = 0; j < m_Characters.Length; j++){

				// The first item with a matching name gets the state, and names with no matching
				// item are ignored.
				if(m_Characters[j].selectionName == seletable[i].name){
					m_Characters [j].processLockState (defaultShader, greyShader, seletable [i].isUnlocked);
					break;
				}
			}
		}
	}

	public void UpdateAttachments(){

		// Nothing is updated until Reposition has chosen an item.
		if(selectedName == string.Empty){

			return;
		}

		m_Characters [selectedCharacter].GetComponent<SelectableAttachmentGO> ().UpdateAttachment (getAttachmentBool ());
	}

	//returns a bool list with the index representing the attachment type
	private List<bool> getAttachmentBool(int index){
		
		// Builds five flags indexed by attachment type value, where a flag is true if any entry of
		// that type is selected. For example, a selected type-2 entry plus an unselected type-4
		// entry give false, false, true, false, false. Types 5 and above have no flag.
		List<bool> returnableAtts = new List<bool> ();
		List<MP_WeaponAttachmentInfo> weaponAtts = MP_WeaponInfoManager.GetInstance ().getAttachmentInfo (m_Characters [index].selectionName);
		int total = 5;

		for (int j = 0; j < total; j++) {
			
			bool isValid = false;

			for (int i = 0; i < weaponAtts.Count; i++) {
				
				if (j == ((int)weaponAtts [i].attachmentType) && weaponAtts [i].selected) {
					isValid = true;
					break;
				}
			}

			returnableAtts.Add (isValid);
		}

		return returnableAtts;
	}

	private List<bool> getAttachmentBool(){

		// Same as the indexed overload, but looks the weapon up by the current selectedName.
		List<bool> returnableAtts = new List<bool> ();
		List<MP_WeaponAttachmentInfo> weaponAtts = MP_WeaponInfoManager.GetInstance ().getAttachmentInfo (selectedName);
		int total = 5;

		for (int j = 0; j < total; j++) {

			bool isValid = false;

			for (int i = 0; i < weaponAtts.Count; i++) {

				if (j == ((int)weaponAtts [i].attachmentType) && weaponAtts [i].selected) {
					isValid = true;
					break;
				}
			}

			returnableAtts.Add (isValid);
		}

		return returnableAtts;
	}
}
