/*
 * Builds a menu list that pairs each character known to the manager with the same-named child
 * object under a container. It then shows one of those objects by name and spins it, and an
 * optional light, every frame. getChar fills the list. SetCharacter must run before Update rotates
 * anything, because Update turns the object that SetCharacter picked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AdvancedInspector;

public class CharacterModelUI : MonoBehaviour {

	[Group("Characters")]
	public List<menuCharacter> allCharacters;
	public Text characterName;
	public GameObject lightGO;
	public CharacterManager _manager;
	public Transform allcharGO;
	GameObject currentGO;

	[Inspect, Tab(TabEnum.Four)]
	public void getChar(){
		allCharacters.Clear();
		List<Character> chars = _manager.allCharacters;
		for (int i  = 0 ; i < chars.Count ; i ++){
			for (int j = 0 ; j < allcharGO.childCount ; j ++){
				if (chars[i].name == allcharGO.GetChild(j).name){
					menuCharacter character = new menuCharacter();
					character.characterName = chars[i].name;
					character.characterGO = allcharGO.GetChild(j).gameObject;
					allCharacters.Add(character);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Hides every listed object and remembers the last entry whose name matches. It then shows
	/// that entry and makes it the object Update rotates.
	/// </summary>
	public void SetCharacter(string _characterName){
		int index = -1;
		for (int  i = 0 ; i < allCharacters.Count ; i ++){
			allCharacters[i].characterGO.SetActive(false);
			if (allCharacters[i].characterName == _characterName){
				index =  i;
			}
		}
		if (characterName != null){
			characterName.text = _characterName;
		}
		allCharacters[index].characterGO.SetActive(true);
		currentGO = allCharacters[index].characterGO;
	}
	void Update(){
		// Turns at 35 degrees per second about world up, so one full turn takes about 10.3
		// seconds.
		currentGO.transform.Rotate(Vector3.up * Time.deltaTime * 35f,Space.World);
		if (lightGO != null){
			lightGO.transform.Rotate(-Vector3.forward * Time.deltaTime * 35f,Space.World);

		}
	}

}
