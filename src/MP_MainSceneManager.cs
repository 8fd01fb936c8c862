/*
 * Builds the 3D preview of the chosen character and weapons. SetCharacter spawns a character
 * prefab under characterHolder and moves the weaponHand and legHolster anchors onto its right-hand
 * and right-leg bones. SetPrimaryWeapon and SetSecondaryWeapon then spawn weapon prefabs under
 * those anchors. UpdateWeapon shows each weapon's selected attachments, and RephressHandPosition
 * points the character's IK at the primary weapon's hand or grip target. A character must be set
 * before a primary weapon, because the weapon code uses the character's Animator and components;
 * while a character exists, Update turns it with the touch rotate pad.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MP_MainSceneManager : MonoBehaviour
{

    #region Vars
    [Header("Transform")]
    public Transform legHolster;
    /// <summary>
    /// Anchor for the primary weapon; setupHandPoint reparents it onto each new character's hand
    /// bone, so weapons spawned under it follow that character.
    /// </summary>
    public Transform weaponHand;
    public Transform characterHolder;
    public float rotateSpeed;

    [Header("UI Component")]
    public Text characterName;
    public List<Text> weaponNames;

    [Header("Animator")]
    public RuntimeAnimatorController _currentRuntimeAnimator;
    public RuntimeAnimatorController _secondaryRuntimeAnimator;

    private GameObject currentCharacter;
    private Animator currentAnimator;
    /// <summary>
    /// Names of the weapons last set. UpdateWeapon compares a name against pWeapon to decide which
    /// spawned weapon it refers to, and RephressHandPosition looks up the grip attachment by
    /// pWeapon.
    /// </summary>
    private string pWeapon = string.Empty;
    private string sWeapon = string.Empty;
    /// <summary>
    /// Null until the first SetCharacter, and Update skips rotation while it is null.
    /// </summary>
    private Transform playerTransform;
    private GameObject current_p_Weapon;
    private GameObject current_s_Weapon;

    /// <summary>
    /// Set in Awake, so GetInstance returns null before that; if several instances exist, the last
    /// one awakened wins.
    /// </summary>
    private static MP_MainSceneManager instance;
    #endregion
    //----------------------------------------------------------------------------------------------------------------------------------------------

    #region MonoBehaviour
    void Awake()
    {
        instance = this;
    }

    public void LoadScene()
    {
        // Re-applies the managers' current selections by passing each selected name back to that
        // manager's own setter.
        MP_CharacterManager.GetInstance().setCharacter(MP_CharacterManager.GetInstance().selectedCharacter.characterName);
        MP_WeaponInfoManager.GetInstance().setPrimaryWeapon(MP_WeaponInfoManager.GetInstance().selectedWeapon.primaryWeapon);
        MP_WeaponInfoManager.GetInstance().setSecondaryWeapon(MP_WeaponInfoManager.GetInstance().selectedWeapon.secondaryWeapon);
    }

    public void defaultInitialization()
    {
        string character = MP_CharacterManager.GetInstance().defaultCharacter.characterName;
        string primaryWeapon = MP_WeaponInfoManager.GetInstance().defaultWeapon.primaryWeapon;
        string secondaryWeapon = MP_WeaponInfoManager.GetInstance().defaultWeapon.secondaryWeapon;
        // Same sequence as LoadScene, but with the default character and the default weapon pair.
        MP_CharacterManager.GetInstance().setCharacter(character);
        MP_WeaponInfoManager.GetInstance().setPrimaryWeapon(primaryWeapon);
        MP_WeaponInfoManager.GetInstance().setSecondaryWeapon(secondaryWeapon);
    }

    void Update()
    {
        if (playerTransform != null)
        {
            // The pad's horizontal value is scaled by rotateSpeed and applied negated about the
            // character's Y axis.
            float axis = TouchControlsKit.TCKInput.GetAxis("RotatePad", "Horizontal") * rotateSpeed;
            playerTransform.Rotate(0, -axis, 0);
        }
    }
    #endregion

    #region Set

    public void SetCharacter(string _characterName)
    {
        // The previous preview character is removed before the new one is spawned, so only one is
        // kept in currentCharacter.
        if (currentCharacter != null)
            DestroyObject(currentCharacter);

        currentCharacter = Instantiate(ObjectManager.getCharacter(_characterName, true));
        playerTransform = currentCharacter.transform;
        // Placed at the holder's origin with zero local rotation and a fixed uniform scale.
        playerTransform.parent = characterHolder;
        playerTransform.localPosition = Vector3.zero;
        playerTransform.localScale = Vector3.one * 0.8637505f;
        playerTransform.localRotation = Quaternion.Euler(Vector3.zero);
        currentAnimator = currentCharacter.GetComponent<Animator>();
        // The controller is cleared before the new one is assigned; SetPrimaryWeapon swaps
        // controllers the same way.
        currentAnimator.runtimeAnimatorController = null;
        currentAnimator.runtimeAnimatorController = _currentRuntimeAnimator;

        SetUIName(UIName.characterName, _characterName);
        // The hand and holster anchors move onto the new skeleton here, so weapons spawned later
        // under them sit on this character.
        setupHandPoint();
        setupHolsterPoint();
    }

    public void SetPrimaryWeapon(string weaponName)
    {
        if (current_p_Weapon != null)
            DestroyObject(current_p_Weapon);

        pWeapon = weaponName;
        // Requires SetCharacter to have run first, because currentAnimator and currentCharacter
        // are used below and in RephressHandPosition.
        current_p_Weapon = Instantiate(ObjectManager.getWeapon(weaponName, false));
        Transform tPriWeapon = current_p_Weapon.transform;
        tPriWeapon.parent = weaponHand;
        // Fixed offset, scale and rotation that seat the weapon relative to the hand anchor.
        tPriWeapon.localPosition = new Vector3(-0.06837382f, -0.06272207f, -0.008903471f);
        tPriWeapon.localScale = Vector3.one * 2.238195f;
        tPriWeapon.localRotation = Quaternion.Euler(new Vector3(8.705541f, 260.5926f, 77.51099f));

        // One weapon name gets the secondary animator controller and has its weapon IK turned off,
        // so RephressHandPosition then sees useIK false for it. Every other name restores the
        // default controller.
        if (weaponName == "Uzi")
        {
            currentAnimator.runtimeAnimatorController = null;
            currentAnimator.runtimeAnimatorController = _secondaryRuntimeAnimator;

            current_p_Weapon.GetComponent<WeaponHelper>().useIK = false;
        }
        else
        {
            currentAnimator.runtimeAnimatorController = null;
            currentAnimator.runtimeAnimatorController = _currentRuntimeAnimator;
        }
        SetUIName(UIName.PrimaryWeapon, weaponName);
        // weaponName now equals pWeapon, so UpdateWeapon refreshes this weapon's attachments and
        // its hand IK.
        UpdateWeapon(weaponName);
        RephressHandPosition();
    }

    public void SetSecondaryWeapon(string weaponName)
    {
        if (current_s_Weapon != null)
            DestroyObject(current_s_Weapon);

        sWeapon = weaponName;
        // The secondary weapon sits on the leg holster and never changes the animator or the IK.
        current_s_Weapon = Instantiate(ObjectManager.getWeapon(weaponName, false));
        Transform tSecWeapon = current_s_Weapon.transform;
        tSecWeapon.parent = legHolster;
        tSecWeapon.localPosition = new Vector3(0.167f, 0.173f, 0.246f);
        tSecWeapon.localScale = Vector3.one * 2.0f;
        tSecWeapon.localRotation = Quaternion.Euler(new Vector3(354.077f, 259.6824f, 6.939494f));

        UpdateWeapon(weaponName);
        SetUIName(UIName.SecondaryWeapon, weaponName);
    }

    void setupHandPoint()
    {
        // If no bone has that name, the search returns null and the anchor is left without a
        // parent.
        weaponHand.parent = SearchHierarchyForBone(playerTransform, "Character_RightHand");
        weaponHand.localPosition = new Vector3(0.000000927f, -0.000000854f, 0.000000873f);
        weaponHand.localRotation = Quaternion.Euler(3.07f, 175.05f, 354.86f);
        weaponHand.localScale = new Vector3(1.3f, 1.3f, 1.3f);
    }

    void setupHolsterPoint()
    {
        legHolster.parent = SearchHierarchyForBone(playerTransform, "Character_RightLeg");
        legHolster.localPosition = new Vector3(0.09f, 0.05f, -0.42f);
        legHolster.localRotation = Quaternion.Euler(new Vector3(349.5f, 80.16f, 85.47f));
    }

    public void RephressHandPosition()
    {
        // IK is chosen from the weapon's two flags and from whether a Grip attachment is selected
        // for pWeapon. With no IK flags, IK is switched off. With main IK and either no grip IK or
        // an unselected grip, handPosition is used. With grip IK and a selected grip,
        // gripHandPosition is used. For example, main true, grip IK true and grip selected runs
        // only the last branch. With main false, grip IK true and grip unselected, no branch calls
        // SetUP.
        bool has_main_IK = current_p_Weapon.GetComponent<WeaponHelper>().useIK;
        bool has_grip_IK = current_p_Weapon.GetComponent<WeaponHelper>().usingGrip;
        bool grip_selected = false;
        // A missing Grip entry leaves grip_selected false.
        if (MP_WeaponInfoManager.GetInstance().getAttachment(pWeapon, MP_attachmentType.Grip)!=null)
        {
            grip_selected = MP_WeaponInfoManager.GetInstance().getAttachment(pWeapon, MP_attachmentType.Grip).isSelected;
        }

        if (!has_main_IK && !has_grip_IK)
        {
            currentCharacter.GetComponent<AnimationIK>().useIk = false;
            return;
        }
        else if ((has_main_IK && !has_grip_IK) || (has_main_IK && !grip_selected))
        {
            //normal IK
            currentCharacter.GetComponent<AnimationIK>().SetUP(current_p_Weapon.GetComponent<WeaponHelper>().handPosition);
        }

        if (has_grip_IK && grip_selected)
        {
            currentCharacter.GetComponent<AnimationIK>().SetUP(current_p_Weapon.GetComponent<WeaponHelper>().gripHandPosition);            
        }              
    }

    public void UpdateWeapon(string weaponName)
    {
        // A name equal to pWeapon is treated as the primary, so if both slots hold the same name,
        // the primary weapon is the one updated.
        string mountedName = weaponName == pWeapon ? pWeapon : sWeapon;
        WepAttachmentComponent weaponAtt = weaponName == pWeapon ? current_p_Weapon.GetComponent<WepAttachmentComponent>() : current_s_Weapon.GetComponent<WepAttachmentComponent>();
        List<MP_WeaponAttachmentInfo> attachmentData = MP_WeaponInfoManager.GetInstance().getAttachmentInfo(mountedName);
        for (int x = 0; x < attachmentData.Count; x++)
        {
            // Only attachments the weapon actually has are touched, and each is shown or hidden by
            // its selected flag.
            if (attachmentData[x].hasAttachment)
            {
                weaponAtt.showAttachment(attachmentData[x].attachmentType, attachmentData[x].selected);
            }
        }

        // Only changes to the primary weapon affect hand IK.
        if(mountedName == pWeapon)
        {
            RephressHandPosition();
        }
    }

    public void SetUIName(UIName uiName, string name)
    {
        switch (uiName)
        {
            case UIName.characterName:
                characterName.text = name;
                break;
            case UIName.PrimaryWeapon:
                // weaponNames needs at least two entries: index 0 for the primary weapon and index
                // 1 for the secondary.
                weaponNames[0].text = name;
                break;
            case UIName.SecondaryWeapon:
                weaponNames[1].text = name;
                break;
            default:
                break;
        }
    }
    #endregion

    #region Get
    /// <summary>
    /// Depth-first, pre-order search: it checks the node itself, then each child subtree in order,
    /// and returns the first match or null.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
            return current;

        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }

    public void EnterName(InputField field = null)
    {
        if (field == null || string.IsNullOrEmpty(field.text))
            return;

        string name = field.text;
        // Newlines from a multi-line field are removed before registration. The field is then
        // locked, and MP_MenuManager.ActiveUserNameInput can re-enable it.
        name = name.Replace("\n", string.Empty);
        AuthManager.Instance.RegisterNewUser(name);
        field.interactable = false;
    }

    public static MP_MainSceneManager GetInstance()
    {
        return instance;
    }
    #endregion
}
