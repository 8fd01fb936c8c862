/*
 * Keeps the roster of characters and weapons with their unlock flags, the current character and
 * two selected weapon slots (index 0 primary, index 1 secondary), and pushes changes to the menu
 * UI and the save system. Start restores state from the saved CharacterSaveData through Load, or
 * applies the defaults, and then builds the list of still-locked characters used for random
 * unlocks. The selection and unlock paths end in PersistenceManager.Save, and getData packs the
 * live state for that save. The Temp tab methods are editor helpers that rebuild the character and
 * weapon lists from child transforms in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using System.Xml.Serialization;

public class CharacterManager : MonoBehaviour {

    [Header("Default")]
    [Tab(CharacterManagerTab.Defaults)]
    public string defaultCharacter = "Joe";
    [Tab(CharacterManagerTab.Defaults)]
    public List<string> defaultWeapon;



    [Header("Current")]
    [Tab(CharacterManagerTab.Characters)]
    public string currentCharacter;
    [Tab(CharacterManagerTab.Characters)]
    public List<WeaponClass> selectedWeapon;


    [Header("Characters")]
    [Space(10)]
    [Tab(CharacterManagerTab.Characters)]
    public List<Character> allCharacters;         // contains all characters
    [Header("Locked Characters")]
    [Space(10)]
    [Tab(CharacterManagerTab.Characters)]
    private List<Character> lockedCharacters;


    [Header("Weapons")]
    [Space(10)]
    [Tab(CharacterManagerTab.Characters)]
    public List<Weapon> allWeapons;

    [Tab(CharacterManagerTab.Characters)]
    public List<Transform> transformHolder;

    [Tab(CharacterManagerTab.Temp)]
    public Transform allCharactersGO;           // just for getting names
    [Tab(CharacterManagerTab.GamePlay)]
    public GameObject GamePlayer;

    /// <summary>
    /// Found lazily by CheckManager; it stays null in the gameplay scene, and the setters use that
    /// to tell the two scenes apart.
    /// </summary>
    private MenuManager menuManager;

    // Singleton Object
    private static CharacterManager instance = null;
    public static CharacterManager GetInstance () {
        return instance;
    }

    void Awake () {
        // The first instance to wake becomes the singleton; a later duplicate destroys its own
        // GameObject and returns before touching the weapon slots.
        if ( instance == false ) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
            return;
        }

        // for availablilty when loading character from Play Scene else will be set twice
        setWeapon();
    }

    void Start () {
        // With a save, the unlock flags and selections come from it; without one, the default
        // character and default weapon names are applied, and each setter writes a save.
        if ( PersistenceManager.GetInstance().SaveGameExists() ) {
            Load(PersistenceManager.GetInstance().Load().charactersData);
        } else {
            currentCharacter = defaultCharacter;
            setWeapon();
            SetCharacter(currentCharacter);
            // The secondary slot is set before the primary one; a setter refuses a locked weapon,
            // which leaves the name that setWeapon already wrote.
            SetSecondaryWeapon(selectedWeapon[1].weaponName);
            SetWeapon(selectedWeapon[0].weaponName);
        }

        // Runs after either branch, so the locked list reflects the loaded or default unlock
        // flags.
        refreshLockedCharacters();
    }

    // will default to the list on init
    void setWeapon () {         // set all bonuses etc
        Weapon[] weapons   = new Weapon[2];
        // Copies the two default weapon names into the selected slots, overwriting whatever they
        // held.
        for(int i = 0; i < 2; i++) {
            selectedWeapon[i].weaponName = defaultWeapon[i];
            weapons[i] = getWeapon(defaultWeapon[i]);
        }
    }


    //.... Getter
    public Character getCharacter(string _name) {
        // Linear search by exact, case-sensitive name; the first match wins, and null means no
        // character has that name.
        for (int i = 0; i < allCharacters.Count; i++) {
            if ( allCharacters[i].name == _name ) {
                return allCharacters[i];
            }
        }
        return null;
    }

    public Weapon getWeapon (string _name)   {
        for (int i = 0; i < allWeapons.Count; i++) {
            if ( allWeapons[i].name == _name ) {
                return allWeapons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves a slot (0 primary, 1 secondary) to its Weapon by name, so a slot holding an unknown
    /// name yields null.
    /// </summary>
    public Weapon getWeapon (int _index)   {
        return getWeapon(selectedWeapon[_index].weaponName);
    }

    public List<Character> getAllCharacterState () {
        // Returns the live list, not a copy, so a caller that edits it changes this manager's
        // state.
        return allCharacters;
    }

    public List<Weapon>    getAllWeaponState () {
        return allWeapons;
    }

    string[] getCurrentWeaponNames () {
        string[] names = new string[2];
        for (int i = 0; i < 2; i++) {
            names[i] = selectedWeapon[i].weaponName;
        }
        return names;
    }

    public string  getCurrentWeapon (int index) {
        return selectedWeapon[index].weaponName;
    }

    //.... Save Data
    void Load (CharacterSaveData _data) {
        // UpdateState
        for (int i = 0; i < allWeapons.Count; i++) {
            // For each known weapon, the first saved entry with the same name supplies its unlock
            // flag; saved names that match nothing are ignored, and weapons missing from the save
            // keep their inspector flag.
            for (int j = 0; j < _data.weaponData.Count; j++) {
                if ( allWeapons[i].name == _data.weaponData[j].name ) {
                    allWeapons[i].unlockState = _data.weaponData[j].unlockState;
                    break;
                }
            }
        }

        // UpdateState
        for (int i = 0; i < allCharacters.Count; i++) {
            for (int j = 0; j < _data.characterData.Count; j++) {
                if ( allCharacters[i].name == _data.characterData[j].name ) {
                    allCharacters[i].unlockState = _data.characterData[j].unlockState;
                    break;
                }
            }
        }

        for (int i = 0; i < 2; i++) {
            // The names are written straight into the slots first, because SetWeapon and
            // SetSecondaryWeapon return without changing anything when the weapon is locked.
            selectedWeapon[i].weaponName = _data.currentWeapon[i];
        }
        SetCharacter(_data.currentCharacter);
        SetSecondaryWeapon(_data.currentWeapon[1]);
        SetWeapon(_data.currentWeapon[0]);
    }

    public CharacterSaveData getData () {
        CharacterSaveData res       = new CharacterSaveData();
        res.currentWeapon           = new List<string>();
        // The save shares the live lists by reference; only the weapon names are copied into a new
        // list.
        res.characterData           = allCharacters;
        res.weaponData              = allWeapons;
        for (int i = 0; i < 2; i++) {
            res.currentWeapon.Add(selectedWeapon[i].weaponName);
        }
        res.currentCharacter            = currentCharacter;
        return res;
    }


    //.... Play Time
    public void LoadPlayer () {
        // Spawns the gameplay player prefab at the world origin, hands the current character and
        // both weapon names to its CharacterSystem, then registers it as the spawn target and with
        // the scene helper.
        var clone                       = Instantiate(GamePlayer, Vector3.zero, Quaternion.identity) as GameObject;
        // ensure your player GamePlay > Character > Character_Setter
        clone.GetComponent<CharacterSystem>().SetCharacter(currentCharacter , getCurrentWeaponNames());
        SpawnManager.getInstance().setTarget(clone.transform);
        // give reference for helper UI Button later
        SceneHelper.GetInstance().setPlayer(clone);
    }

    public void SetCharacter (string characterName) {
        CheckManager();
        // Without a MenuManager the call does nothing at all, so currentCharacter is not updated
        // and no save is written.
        if ( menuManager == null ) {
            return;         // this is for gameplay scene
        }

        // An unknown name falls back to defaultCharacter by calling this method again with it.
        if (getCharacter(characterName) == null) {              // not found
            currentCharacter = defaultCharacter;
            SetCharacter(currentCharacter);
            return;
        }

        // A locked character is refused silently, and the current one stays in place.
        if ( getCharacter(characterName).unlockState == false) {            // still locked
            return;
        }
        currentCharacter                    = characterName;
        menuManager.SetMenuCharacter(characterName);
        PersistenceManager.GetInstance().Save();
    }


/* -- Weapon Change-- */
    public void SetWeapon (string weaponName) {
        // Unlike SetCharacter, this does not require the menu: the slot is changed and saved in
        // either scene, and only the menu display is skipped.
        CheckManager();
        if ( getWeapon(weaponName).unlockState == false ) { return ;}
        selectedWeapon[0].weaponName        = weaponName;
        if ( menuManager != null ) {
            menuManager.SetPrimaryMenuWeapon(weaponName);
        }
        // if play scene, then we ignore
        PersistenceManager.GetInstance().Save();
    }

    public void SetSecondaryWeapon (string weaponName) {
        CheckManager();
        if ( getWeapon(weaponName).unlockState == false ) { return ;}
        selectedWeapon[1].weaponName        = weaponName;
        if ( menuManager != null ) {
            menuManager.SetSecondaryMenuWeapon(weaponName);
        }
        // if play scene, then we ignore
        PersistenceManager.GetInstance().Save();
    }

/* -- Random Unlock of Character -- */
    // Check if got all character
    public bool canUnlockCharacter () {
        // Reads the cached locked list, so the result is only current after Start and after the
        // unlock calls that refresh it.
        return lockedCharacters.Count != 0;
    }

    void refreshLockedCharacters () {
        lockedCharacters = new List<Character>();
        for (int i = 0; i < allCharacters.Count; i++) {
            if ( allCharacters[i].unlockState == false ) {
                lockedCharacters.Add(allCharacters[i]);
            }
        }
    }

    // called from the Gift Panel
    public string unlockRandomCharacter () {
        // Returns an empty string when every character is already unlocked.
        if ( lockedCharacters.Count == 0 ) { return string.Empty ;}
        string unlockedName;
        // The integer Random.Range excludes its upper bound, so with 3 locked characters the index
        // is 0, 1 or 2.
        int whichCharacter      = Random.Range(0, lockedCharacters.Count);
        unlockedName            = lockedCharacters[whichCharacter].name;
        UnlockCharacter(lockedCharacters[whichCharacter].name);
        return unlockedName;
    }

    public void UnlockCharacter (string name) {
        // Sets the flag, rebuilds the locked list so the same character cannot be drawn again,
        // then saves.
        getCharacter(name).unlockState = true;
        refreshLockedCharacters();
        PersistenceManager.GetInstance().Save();
    }

    public void UnlockCharacterAndSet (string name) {
        // Saving here happens only through SetCharacter, which returns before saving when no
        // MenuManager is found; the locked list is rebuilt afterwards.
        getCharacter(name).unlockState = true;
        SetCharacter(name);
        refreshLockedCharacters();
    }

    public void UnlockWeaponAndSet (string name) {
        // Unlocks first so that the lock check in SetWeapon passes; SetWeapon then writes the
        // primary slot and saves.
        getWeapon(name).unlockState = true;
        SetWeapon(name);
    }

    public void UnlockSecondaryWeaponAndSet (string name) {
        // Same sequence as UnlockWeaponAndSet, but for the secondary slot.
        getWeapon(name).unlockState = true;
        SetSecondaryWeapon(name);
    }


    public bool hasAttachment (attachmentType _type, string weaponName) {
        // Returns true if the named weapon lists an attachment of the given type; an unknown
        // weapon name gives false.
        Weapon _weapon      = getWeapon(weaponName);
        if ( _weapon != null ) {
            for (int i = 0; i < _weapon.attachments.Count; i++) {
                if ( _weapon.attachments[i].attachment == _type ) {
                    return true;
                }
            }
        }

        return false;
    }


    /** All temp methods below **/
    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void GetallNames () {
        // Rebuilds the roster from the names of allCharactersGO's direct children, each starting
        // locked, which discards any unlock flags already set.
        allCharacters.Clear();
        for (int i = 0; i < allCharactersGO.childCount; i ++) {         // get most of attachment manually
            Character character = new Character();
            character.name      = allCharactersGO.GetChild(i).name;
            character.unlockState = false;
            allCharacters.Add(character);
        }
    }

    void CheckManager () {
        // The tag lookup is repeated on each call until a MenuManager is found, and then it is
        // cached.
        if ( menuManager == null ) {
            GameObject tagged = GameObject.FindGameObjectWithTag("MenuManager");
            MenuManager found = tagged != null ? tagged.GetComponent<MenuManager>() : null;
            if ( found != null ) {
                menuManager = found;
            } else {
                return;         // this is for gameplay scene
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void CreateAllWeapons () {
        // Recreates one default Weapon per child of each holder, in holder order and then child
        // order; CreateWeaponAttachment relies on this order.
        allWeapons.Clear();
        for (int j = 0; j < transformHolder.Count; j++) {
            for (int i = 0; i < transformHolder[j].childCount; i++) {         // get most of attachment manually
                Weapon weapon       = new Weapon();
                weapon.name         = transformHolder[j].GetChild(i).name;
                allWeapons.Add(weapon);
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void ChangeWeaponName () {
        // Appends a running index across all holders, so the first child becomes e.g. "Rifle(0)"
        // and the next child, even one under the next holder, gets "(1)".
        int counter = 0;
        for (int j = 0; j < transformHolder.Count; j++) {
            for (int i = 0; i < transformHolder[j].childCount; i++) {         // get most of attachment manually
                transformHolder[j].GetChild(i).name = transformHolder[j].GetChild(i).name + "(" + counter + ")";
                counter++;
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void ChangeWeaponNameBack () {
        for (int j = 0; j < transformHolder.Count; j++) {
            for (int i = 0; i < transformHolder[j].childCount; i++) {         // get most of attachment manually
                // Strips from the last "(", which undoes ChangeWeaponName for any index.
                int length                          = transformHolder[j].GetChild(i).name.LastIndexOf('(');
                transformHolder[j].GetChild(i).name = transformHolder[j].GetChild(i).name.Substring(0, length);
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void CreateWeaponAttachment () {
        // counter walks allWeapons in the same holder-then-child order that CreateAllWeapons used,
        // so both must see the same transformHolder contents or attachments land on the wrong
        // weapon.
        int counter = 0;
        for (int j = 0; j < transformHolder.Count; j++) {
            for (int i = 0; i < transformHolder[j].childCount; i++) {         // get most of attachment manually
                // The weapon's subtree is searched depth-first for a node named "Attachments",
                // whose direct children name the attachments.
                Transform attachs = SearchHierarchyForTrans(transformHolder[j].GetChild(i), "Attachments");
                if (allWeapons[counter].attachments != null) {
                    allWeapons[counter].attachments.Clear();
                }

                // Each weapon gets a fresh list, so a weapon without an "Attachments" node ends up
                // with no attachments.
                allWeapons[counter].attachments     = new List<WeaponAttachment>();

                if ( attachs != null ) {
                    for (int cc = 0; cc < attachs.childCount; cc++) {
                        // Only the names Grip, Scope, Mag, Compensator and Stock map to attachment
                        // types; any other child is skipped.
                        switch (attachs.GetChild(cc).name) {            // going to do things manaully
                            case ("Grip"):
                                WeaponAttachment grip       = new WeaponAttachment();
                                grip.attachment             = attachmentType.GRIP;
                                allWeapons[counter].attachments.Add(grip);
                                break;

                            case ("Scope"):
                                WeaponAttachment scope      = new WeaponAttachment();
                                scope.attachment            = attachmentType.SCOPE;
                                allWeapons[counter].attachments.Add(scope);
                                break;

                            case ("Mag"):
                                WeaponAttachment extendedMag    = new WeaponAttachment();
                                extendedMag.attachment          = attachmentType.EXTENDEDMAG;
                                allWeapons[counter].attachments.Add(extendedMag);
                                break;

                            case ("Compensator"):
                                WeaponAttachment compensator    = new WeaponAttachment();
                                compensator.attachment          = attachmentType.COMPENSATOR;
                                allWeapons[counter].attachments.Add(compensator);
                                break;

                            case ("Stock"):
                                WeaponAttachment stock          = new WeaponAttachment();
                                stock.attachment                = attachmentType.STOCK;
                                allWeapons[counter].attachments.Add(stock);
                                break;

                            default :
                                break;
                        }
                    }
                }
                counter++;
            }
        }
    }

    public Transform SearchHierarchyForTrans (Transform current, string name) {         // use DFS to search
        // Depth-first pre-order: the node itself is tested before its children, and the first
        // match in child order is returned, or null when none matches.
        if (current.name == name) return current;                  // return current transform
        foreach (Transform child in current) {
            Transform found = SearchHierarchyForTrans(child, name); // recursively search child
            if (found != null) return found;                        // if transform is found, return it
        }
        return null;
    }


    [Inspect]
    public void GiveWeaponInfo () {
        for (int i = 0; i < allWeapons.Count; i++) {
            // Overwrites the range of every weapon with 85.
            allWeapons[i].weaponInfo.range              = 85f;
        }
    }

}
