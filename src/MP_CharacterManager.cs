/*
 * Keeps the list of playable characters with their unlock flags, and the name of the selected
 * character, in one scene-wide instance. setCharacter checks the list, tells MP_MainSceneManager
 * about the choice and saves through MP_PersistanceManager. LoadCharacterData brings in saved
 * entries by name. getCharacterData hands out the live list, while getPlayerState builds a fresh
 * snapshot.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterSceneInfo
{
    public string characterName; 
}
public class MP_CharacterManager : MonoBehaviour {

    public List<MP_Character> allCharacters;
    public CharacterSceneInfo selectedCharacter;
    public CharacterSceneInfo defaultCharacter;

    public CharacterManager _man;
    /// <summary>
    /// The first Awake sets this. Any later copy destroys its whole GameObject, so GetInstance
    /// keeps returning the first instance.
    /// </summary>
    static MP_CharacterManager instance;
    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }
    public void Initialize(){
        if (MP_PersistanceManager.GetInstance().SaveGameExists())
        {
        }
    }

    public void setCharacter(string name){

        // An unknown or locked name falls back to defaultCharacter, so the selection never names a
        // locked character. The fallback is still pushed to the scene and saved.
        if(getCharacter(name) == null || getCharacter(name).isUnlocked == false)
        {
            selectedCharacter.characterName =defaultCharacter.characterName;
            MP_MainSceneManager.GetInstance().SetCharacter(defaultCharacter.characterName);
            MP_PersistanceManager.GetInstance().Save();
            return;

        }


        selectedCharacter.characterName = name;
        
        MP_MainSceneManager.GetInstance().SetCharacter(name);
        MP_PersistanceManager.GetInstance().Save();
    }
    /// <summary>
    /// Linear search by name that returns the first match, or null when nothing matches.
    /// </summary>
    public MP_Character getCharacter(string _name){
     
        for(int i =0; i < allCharacters.Count;i++){
            if(allCharacters[i].name ==_name)
                return allCharacters[i];
        }
        return null;
    }

    /// <summary>
    /// Expects a name present in allCharacters, because the lookup result is used without a check.
    /// </summary>
    public bool isUnlocked(string name)
    {
        return getCharacter(name).isUnlocked;
    }

    public bool isSelected(string name){
        return name == selectedCharacter.characterName;
    }

    /// <summary>
    /// Only flips the flag; Save is not called here.
    /// </summary>
    public void unlockCharacter(string _name){
        MP_Character info = getCharacter(_name);
        info.isUnlocked = true;
    }

    /// <summary>
    /// Inspector action that rebuilds allCharacters from _man with every character unlocked, which
    /// drops any earlier unlock state.
    /// </summary>
    [AdvancedInspector.Inspect]
    public void setCharacter(){
        allCharacters = new List<MP_Character>();

        allCharacters.Clear();

        for(int i =0; i < _man.allCharacters.Count; i++){

            MP_Character character = new MP_Character();
            character.name = _man.allCharacters[i].name;
            character.isUnlocked = true;
            allCharacters.Add(character);
        }
        
    }


    /// <summary>
    /// Takes the saved selection object as given and overwrites each current entry whose name
    /// matches a saved one. Saved entries with no match are ignored, and current entries without
    /// saved data keep their values.
    /// </summary>
    public void LoadCharacterData(List <MP_Character> allCharacterData, CharacterSceneInfo _info){
        selectedCharacter = _info;

        for (int i = 0; i < allCharacterData.Count; i++){
            for (int j =0; j < allCharacters.Count; j++){
                if(allCharacterData[i].name == allCharacters[j].name){ 
                    allCharacters[j] = allCharacterData[i]; 
                    break;
                }
            }  
        }
    }

    public List<MP_Character> getCharacterData(){
        return allCharacters;
    }

    public CharacterSceneInfo getSelectedCharacter(){
        return selectedCharacter;
    }

    /// <summary>
    /// Copies each name and flag into a new UnlockableState, so changes to the result never reach
    /// allCharacters.
    /// </summary>
    public List<UnlockableState> getPlayerState()
    {
        List<UnlockableState> states = new List<UnlockableState>();
        for (int i = 0; i < allCharacters.Count; i++)
        {
            UnlockableState info = new UnlockableState();
            info.name = allCharacters[i].name;
            info.isUnlocked = allCharacters[i].isUnlocked;
            states.Add(info);
        }

        return states;
    }
    

    [AdvancedInspector.Inspect]
    void lockAll(){
        for(int i =0; i < allCharacters.Count; i++){
            allCharacters[i].isUnlocked =false;
        }
    }

    public static MP_CharacterManager   GetInstance()
    {
        return instance;
    }
}
