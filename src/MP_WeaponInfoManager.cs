/*
 * Holds two views of every weapon, matched by weapon name. allWeapon carries the player's unlock
 * and attachment state, and allWeaponData carries cost and MP_WeaponInfo stats. The selected
 * primary and secondary names live in selectedWeapon. Changing a selection or an attachment
 * refreshes MP_MainSceneManager, and these changes and unlocks save through MP_PersistanceManager.
 * Load methods swap in stored entries by name, and inspector actions seed costs and stats and
 * export JSON.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeaponSceneInfo
{
    public string primaryWeapon;
    public string secondaryWeapon;
}

/// <summary>
/// Wrapper that lets JsonUtility, which needs an object at the top level, write the list.
/// </summary>
[System.Serializable]
public class weaponData {

    public List<MP_WeaponData> allWeaponData;
}
public class MP_WeaponInfoManager : MonoBehaviour {
    [Header("Player Weapon")]
    public List<MP_Weapon> allWeapon;

    [Header("Weapon Data")]
    [Space (5)]
    public List<MP_WeaponData> allWeaponData;

    [Space (5)]
    [Header("Selected Weapons")]
    public WeaponSceneInfo selectedWeapon;
    public WeaponSceneInfo defaultWeapon;
    public CharacterManager _man;
    /// <summary>
    /// The first Awake wins; any later copy destroys its GameObject.
    /// </summary>
    static MP_WeaponInfoManager instance;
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


    public void setPrimaryWeapon(string name){

        // The name must exist in allWeapon. A locked weapon is ignored: the selection does not
        // change and nothing is saved.
        if(!getWeapon(name).unlocked)
            return;



        selectedWeapon.primaryWeapon = name;
        MP_MainSceneManager.GetInstance().SetPrimaryWeapon(name);
        MP_PersistanceManager.GetInstance().Save();
    }
    public void setSecondaryWeapon(string name){
        if(!getWeapon(name).unlocked)
            return;


        selectedWeapon.secondaryWeapon = name;
        MP_MainSceneManager.GetInstance().SetSecondaryWeapon(name);
        MP_PersistanceManager.GetInstance().Save();
    }

    /// <summary>
    /// Expects a name present in allWeapon; the new flag is saved at once.
    /// </summary>
    public void unlockWeapon(string _weaponName){
        MP_Weapon info = getWeapon(_weaponName);
        info.unlocked = true;
        MP_PersistanceManager.GetInstance().Save();
    }

    /// <summary>
    /// A missing weapon or attachment type only logs an error and changes nothing.
    /// </summary>
    public void unlockAttachment(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if (info != null)
        {
           MP_WeaponAttachment attachInfo = info.getAttachment(_attachType);

           if (attachInfo != null)
           {
               attachInfo.unlocked = true;
               MP_PersistanceManager.GetInstance().Save();
           }else{
               Debug.LogError("Attachment Does Not Exist!");
           }
        }else{
            Debug.LogError("Weapon Does Not Exist!");
        }
    }

    /// <summary>
    /// Marks the attachment, then asks the scene to refresh that weapon before saving.
    /// </summary>
    public void SelectAttachment(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if (info != null)
        {
           MP_WeaponAttachment attachInfo = info.getAttachment(_attachType);

           if (attachInfo != null)
           {
               attachInfo.isSelected = true;
               MP_MainSceneManager.GetInstance().UpdateWeapon(_weaponName);
               MP_PersistanceManager.GetInstance().Save();
           }else{
               Debug.LogError("Attachment Does Not Exist!");
           }
        }else{
            Debug.LogError("Weapon Does Not Exist!");
        }
    }

    /// <summary>
    /// Mirror of SelectAttachment that clears the flag instead.
    /// </summary>
    public void DeselectAttachment(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if (info != null)
        {
           MP_WeaponAttachment attachInfo = info.getAttachment(_attachType);

           if (attachInfo != null)
           {
               attachInfo.isSelected = false;
               MP_MainSceneManager.GetInstance().UpdateWeapon(_weaponName);
               MP_PersistanceManager.GetInstance().Save();
           }else{
               Debug.LogError("Attachment Does Not Exist!");
           }
        }else{
            Debug.LogError("Weapon Does Not Exist!");
        }
    }
    /// <summary>
    /// Saved entries replace current ones with the same weaponName. Saved names with no current
    /// entry are dropped, and weapons absent from the save keep their current entries. The
    /// selection object is taken as given.
    /// </summary>
    public void LoadWeaponData(List <MP_Weapon> allWeaponData, WeaponSceneInfo _info){
        selectedWeapon = _info;
        
        for (int i = 0; i < allWeaponData.Count; i++){
            for (int j =0; j < allWeapon.Count;j++){

                if(allWeaponData[i].weaponName == allWeapon[j].weaponName){
                    allWeapon[j] = allWeaponData[i];
                    break;
                }
            }  
        }

    }
    /// <summary>
    /// Same by-name replacement for the cost and stats list; only current entries with a match in
    /// the given list change.
    /// </summary>
    public void LoadWeaponGameData( List <MP_WeaponData> _allweaponData){
        for(int i =0; i < allWeaponData.Count; i++){
            for(int j =0; j < _allweaponData.Count;j++){
                if (allWeaponData[i].weaponName ==_allweaponData[j].weaponName){
                    allWeaponData[i] = _allweaponData[j];
                    break;
                }
            }
        }

    }
    /// <summary>
    /// Returns the live list, so edits by callers reach this manager.
    /// </summary>
    public List<MP_Weapon> getWeaponData(){
        return allWeapon;
    }

    public WeaponSceneInfo getSelectedWeapon(){
        return selectedWeapon;
    }

    public MP_WeaponInfo getWeaponInfo(string _name){
        for(int i =0; i < allWeaponData.Count;i++){
            if(allWeaponData[i].weaponName == _name){
                return allWeaponData[i].weaponInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Index 0 reads the primary selection and 1 the secondary; any other index gives null. The
    /// selected name must exist in allWeaponData.
    /// </summary>
    public MP_WeaponInfo getWeaponInfo( int index){
        if (index == 0)
        {
            return getWeaponData(selectedWeapon.primaryWeapon).weaponInfo;
        }

        if(index ==1)
        {
            return getWeaponData(selectedWeapon.secondaryWeapon).weaponInfo;
        }

        return null;
    }

    public MP_Weapon getWeapon(string _name)
    {
        for(int i =0; i < allWeapon.Count;i++){
            if(allWeapon[i].weaponName== _name){
                return allWeapon[i];
            }
        }
        return null;
    }
    /// <summary>
    /// An unknown name logs a message and returns 1000000 instead of null.
    /// </summary>
    public int getWeaponCost(string _name){

        MP_WeaponData info = getWeaponData(_name);
        
        if (info != null)
        {
            return info.weaponCost;

        }

        Debug.Log("Weapon Does not exist!");
        return 1000000;
    }
    public MP_WeaponData getWeaponData(string _name)
    {
        for(int i =0; i < allWeaponData.Count;i++){
            if(allWeaponData[i].weaponName== _name){
                return allWeaponData[i];
            }
        }
        return null;
    }

    public bool isUnlocked(string _name) {

        return getWeapon(_name).unlocked;
    }
    public bool isSelectedPrimary(string _name){
        
        return selectedWeapon.primaryWeapon == _name;
    }

    public bool isSelectedSecondary(string _name){
        return selectedWeapon.secondaryWeapon == _name;
    }

    /// <summary>
    /// Builds fresh UnlockableState copies of each weapon's name and flag.
    /// </summary>
    public List<UnlockableState> getWeaponState()
    {
        List<UnlockableState> states = new List<UnlockableState>();

        for (int i = 0; i < allWeapon.Count; i++)
        {
            UnlockableState info = new UnlockableState();
            info.name = allWeapon[i].weaponName;
            info.isUnlocked = allWeapon[i].unlocked;

            states.Add(info);   

        }

        return states;
    }

    public bool hasUnlockedAttachment(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if (info != null)
        {
            return info.hasUnlockedAttachment(_attachType);
        }
        return false;
    }
  public MP_WeaponAttachment getAttachment(string _weaponName, MP_attachmentType _attType){
       MP_Weapon info = getWeapon(_weaponName);
        if (info != null)
        {
            return info.getAttachment(_attType);
        }
        return null;
    }

    
    /// <summary>
    /// When the per-type check passes, the attachment is selected only if the weapon-level check
    /// also passes; otherwise nothing happens. When the per-type check fails, the attachment is
    /// deselected. Unknown weapons are ignored.
    /// </summary>
    public void SelectOrDeselect(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if(info!= null){
            if(info.canSelectAttachment(_attachType)){
                if(info.canSelectAttachment())
                     SelectAttachment(_weaponName, _attachType);
            }else{
                DeselectAttachment(_weaponName, _attachType);
            }
        }

    }
    public bool canSelectAttachment(string _weaponName){
        MP_Weapon info = getWeapon(_weaponName);
        if(info!= null){
            return info.canSelectAttachment();
        }
        return false;
    }
    /// <summary>
    /// Both checks on the weapon must pass; an unknown weapon gives false.
    /// </summary>
    public bool canSelectAttachment(string _weaponName, MP_attachmentType _attachType){
        MP_Weapon info = getWeapon(_weaponName);
        if(info!= null){
            return info.canSelectAttachment(_attachType) && info.canSelectAttachment();
        }
        return false;
    }
    /// <summary>
    /// Both count getters return -1 for an unknown weapon.
    /// </summary>
    public int getMaxAttachment(string _weaponName){
        MP_Weapon info = getWeapon(_weaponName);
        if(info !=null)
            return info.getMaxAttachment();

        return -1;
    }
    public int getSelectedAttachmentAmount(string _weaponName){
        MP_Weapon info = getWeapon(_weaponName);
        if(info !=null)
            return info.getSelectedAttachmentAmount();

        return -1;
    }
    public List<MP_WeaponAttachmentInfo> getAttachmentInfo(string _wepName){
        MP_Weapon wepInfo = getWeapon(_wepName); 

        if(wepInfo !=null)
            return wepInfo.getAttachmentList();
        return null;
    }

    /// <summary>
    /// Copies the cost from _man.allWeapons into the data entry of the same name, using the first
    /// match only. Entries with no match keep their cost.
    /// </summary>
    [AdvancedInspector.Inspect]
    void SetCost()
    {
        for (int i = 0; i < _man.allWeapons.Count; i++)
        {
            for(int j =0; j < allWeaponData.Count; j++){

                if(_man.allWeapons[i].name == allWeaponData[j].weaponName){
                    allWeaponData[j].weaponCost = _man.allWeapons[i].cost;
                    break;
                }
            }
        }
    }

    [AdvancedInspector.Inspect]
    void SetupInfo()
    {
        // Every entry gets the same maxSpread of 15, whatever it held before.
        for(int i =0; i < allWeaponData.Count; i++)
        {
            allWeaponData[i].weaponInfo.maxSpread = 15;
        }

    }
    /// <summary>
    /// Inspector action that locks every weapon in memory; nothing is saved here.
    /// </summary>
    [AdvancedInspector.Inspect]
    void lockAll(){
        for(int i =0; i < allWeapon.Count; i++){
            allWeapon[i].unlocked = false;
        }
    }
    [AdvancedInspector.Inspect]
    void WriteData()
    {
        weaponData dataReference = new weaponData();
        dataReference.allWeaponData = allWeaponData;

        // The path is relative, so the file lands in the process working directory. An existing
        // file is never overwritten, only reported in the log.
        string filePath = "Weapon Server Data.txt";
        string content = JsonUtility.ToJson(dataReference);

        if (System.IO.File.Exists(filePath))
        {
            Debug.Log(filePath + " already exists.");
            return;
        }

        System.IO.StreamWriter sw = System.IO.File.CreateText(filePath);
        sw.WriteLine(content);
        sw.Close();
    }




    public static MP_WeaponInfoManager   GetInstance()
    {
        return instance;
    }

    public string getCharacter()
    {
        return selectedWeapon.secondaryWeapon;
    }
}
