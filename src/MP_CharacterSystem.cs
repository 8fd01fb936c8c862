/*
 * Builds and drives one networked player's character. Awake caches sibling components on
 * playerTransform and registers the player. After that, SetCharacter sets up the local owner, or
 * setProxyCharacter sets up a remote copy, spawning the model, weapons, holsters, attachments and
 * hitboxes. The owner publishes its weapon slot in the "weaponIdex" custom property and also sends
 * it by RPC. Copies built later read the property, while existing copies receive
 * ProxySelectWeapon. Slots are always 0 and 1, and they index the per-slot arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using ExitGames.Client.Photon;

public class MP_CharacterSystem : Photon.MonoBehaviour
{

    [GroupAttribute("Scripts")]
    public MP_WeaponHolder wepHolder;
    [GroupAttribute("Scripts")]
    public CameraManager camManager;

    [GroupAttribute("Objects",1)]
    public Transform characterTransformHolder;
    [GroupAttribute("Objects")]
    public Transform playerTransform;
    [GroupAttribute("Objects")]
    public List<HitBox> allHitbox;
  
    MP_CharacterAnimator charAnimator;
    MP_WeaponManager wepManager;
    MP_MovementController moveController;
    MP_DamageManager dmgManager;
    MP_NetworkPlayer netPlayer;

    GameObject characterGameObject;
    Transform characterTransform;
    AnimationIK playerIK;

    MP_Gun currentGun;
    bool isMine;
    bool isDead;

    /// <summary>
    /// These arrays are indexed by weapon slot. Mobility and grip use are only filled by
    /// SetCharacter, so proxies keep their initial values.
    /// </summary>
    public string[] allWeaponName = new string[2];
    public float[] weaponMobility = new float[2];
    public float[] aimMobility = new float[2];
    public bool[] usesGrip = new bool[2];

    /// <summary>
    /// -1 means nothing is selected yet, so the first ProxySelectWeapon call always passes its
    /// same-index check.
    /// </summary>
    int currentWeaponIndex = -1;

    /// <summary>
    /// playerTransform must already be assigned, because every component is looked up on it. The
    /// network player is registered under the owning Photon player's ID.
    /// </summary>
    void Awake()
    {
        charAnimator = playerTransform.GetComponent<MP_CharacterAnimator>();
        wepManager = playerTransform.GetComponent<MP_WeaponManager>();
        moveController = playerTransform.GetComponent<MP_MovementController>();
        netPlayer = playerTransform.GetComponent<MP_NetworkPlayer>();
        dmgManager = playerTransform.GetComponent<MP_DamageManager>();
        MP_GameManager.GetInstance().addConnectedPlayer(netPlayer, this.photonView.owner.ID);
    }

    /// <summary>
    /// Order matters here. Guns must be created before wepManager.allGuns is read.
    /// FirstWeaponSelect runs last because it reads usesGrip and the aimMobility values that
    /// setUpAttachment fills.
    /// </summary>
    public void SetCharacter(string characterName, string[] weaponNames)
    {
        allWeaponName = weaponNames;
        isMine = true;
        characterGameObject = GameObject.Instantiate(ObjectManager.getCharacter(characterName , true)) as GameObject;
        characterGameObject.transform.parent = characterTransformHolder;
        characterTransform = characterGameObject.transform;

        characterTransform.localPosition = Vector3.zero;
        characterTransform.localScale = Vector3.one * 0.4798615f;
        characterTransform.localRotation = Quaternion.Euler(Vector3.zero);

        playerIK = characterGameObject.GetComponent<AnimationIK>();
        // IK starts on for the owner. RephressHandPosition may turn it off when the selected gun
        // has neither an IK nor a grip helper.
        playerIK.useIk = true;
        wepManager.setAnimHelper(playerIK, characterTransform);

        wepHolder.CreateWeapon(weaponNames);
        // Slot 0 holsters on the spine and slot 1 on the right upper leg, each at a fixed local
        // offset. A bone name missing from the model yields null.
        Transform holsterSpine = SearchHierarchyForBone(characterTransform, "Character_Spine");
        wepHolder.SetHolsterPosition(0, holsterSpine, new Vector3(0, 0.626f, -0.275f));

        Transform holsterUpLeg = SearchHierarchyForBone(characterTransform, "Character_RightUpLeg");
        wepHolder.SetHolsterPosition(1, holsterUpLeg, new Vector3(0.22f, -0.085f, 0));
        Transform hand = SearchHierarchyForBone(characterTransform, "Character_RightHand");

        wepHolder.setHand(hand);
        wepManager.allGuns = wepHolder.getAllGun();

        weaponMobility[0] = MP_WeaponInfoManager.GetInstance().getWeaponData(allWeaponName[0]).weaponInfo.mobility;
        weaponMobility[1] = MP_WeaponInfoManager.GetInstance().getWeaponData(allWeaponName[1]).weaponInfo.mobility;

        // Grip use is only read when the weapon has a Grip attachment entry at all; otherwise the
        // slot keeps its previous value.
        if (MP_WeaponInfoManager.GetInstance().getAttachment(allWeaponName[0],MP_attachmentType.Grip) != null)
        {
            usesGrip[0] = MP_WeaponInfoManager.GetInstance().getAttachment(allWeaponName[0], MP_attachmentType.Grip).isSelected;
        }
        if (MP_WeaponInfoManager.GetInstance().getAttachment(allWeaponName[1], MP_attachmentType.Grip) != null)
        {
            usesGrip[1] = MP_WeaponInfoManager.GetInstance().getAttachment(allWeaponName[1], MP_attachmentType.Grip).isSelected;
        }

        InitializeWeapon();

        setUpAttachment(allWeaponName[0], 0);
        setUpAttachment(allWeaponName[1], 1);

        charAnimator.SetAnimator(characterTransform.GetComponent<Animator>());
        setUpHitbox();
        // No RPC is sent here; remote copies learn the slot from the "weaponIdex" property that
        // this call sets.
        FirstWeaponSelect(0); 
    }

    void FirstWeaponSelect(int index)
    {
        ExitGames.Client.Photon.Hashtable weaponProp = new ExitGames.Client.Photon.Hashtable();
        weaponProp.Add("weaponIdex", index);
        photonView.owner.SetCustomProperties(weaponProp);
        MP_Gun newWep = wepHolder.SetWeapon(index);
        wepManager.SelectWeapon(newWep);
        currentWeaponIndex = index;
        currentGun = newWep; 
        moveController.UpdateMobility(weaponMobility[index]);
        moveController.UpdateAimMobility(aimMobility[index]);
        // This must follow wepManager.SelectWeapon, since RephressHandPosition reads
        // wepManager.currentGun.
        RephressHandPosition(index);        
        charAnimator.ChangeAnimator(wepHolder.getAnimatorController());
    }

    /// <summary>
    /// Requires wepManager.allGuns to hold two guns, which SetCharacter assigns just before this
    /// call.
    /// </summary>
    void InitializeWeapon()
    {
        for (int i = 0; i < 2; i++)
        {
            MP_WeaponInfo info = MP_WeaponInfoManager.GetInstance().getWeaponInfo(i);
            wepManager.allGuns[i].SetupWeapon(info, this, wepManager, camManager , allWeaponName[i]);
        }
    }

    /// <summary>
    /// Entries with hasAttachment have their model shown or hidden according to selected. Every
    /// selected entry also changes the gun through ProcessAttachment, whether or not hasAttachment
    /// is set.
    /// </summary>
    void setUpAttachment(string weaponName , int index)
    {
        WepAttachmentComponent attHolder = wepHolder.getWeaponAttachmentHolder(index);
        List<MP_WeaponAttachmentInfo> _atts = MP_WeaponInfoManager.GetInstance().getAttachmentInfo(weaponName);
        for (int i = 0; i < _atts.Count; i++)
        {
            if (_atts[i].hasAttachment)
            {
               attHolder.showAttachment(_atts[i].attachmentType, _atts[i].selected);
            }
            if (_atts[i].selected)
            {
                ProcessAttachment(_atts[i].attachmentType, index);
            }
        }
    }

    /// <summary>
    /// Each call first zeroes the slot's aim mobility; only Stock sets a non-zero value, 0.2.
    /// </summary>
    void ProcessAttachment(MP_attachmentType att,int i)
    {
        aimMobility[i] = 0;
        switch (att)
        {
            case MP_attachmentType.Grip:
                wepManager.allGuns[i].changeSpread(2f, 2f);
                wepManager.allGuns[i].changeSpreadSpeed(1f);
                break;
            case MP_attachmentType.Scope:
                wepManager.allGuns[i].SetScope();
                break;
            case MP_attachmentType.ExtendedMag:
                // The current clip size, truncated to int, is passed in as the increase: a
                // 30-round clip passes 30.
                wepManager.allGuns[i].IncreaseMag((int)wepManager.allGuns[i].roundsPerClip);
                break;
            case MP_attachmentType.Compensator:
                 wepManager.allGuns[i].DecreaseKick(0.35f);
                break;
            case MP_attachmentType.Stock:
                aimMobility[i] = 0.2f;
                break;
        }
    }

    /// <summary>
    /// Rebuilds a remote copy purely from the owner's custom properties: "charName", "weapon" (a
    /// string array), "weapon_01" and "weapon_02" (attachment type arrays) and "weaponIdex". IK is
    /// turned off, and attachments are only made visible, with no stat changes.
    /// </summary>
    public void setProxyCharacter(bool teamMate)
    {
        string charName = (string)photonView.owner.customProperties["charName"];
        string[] wepName = (string[])photonView.owner.customProperties["weapon"];
        allWeaponName = wepName;
        isMine = false;
        characterGameObject = GameObject.Instantiate(ObjectManager.getCharacter(charName , true)) as GameObject;
        characterGameObject.transform.parent = characterTransformHolder;
        characterTransform = characterGameObject.transform;

        characterTransform.localPosition = Vector3.zero;
        characterTransform.localScale = Vector3.one * 0.4798615f;
        characterTransform.localRotation = Quaternion.Euler(Vector3.zero);

        playerIK = characterGameObject.GetComponent<AnimationIK>();
        playerIK.useIk = false;
        wepManager.setAnimHelper(playerIK, characterTransform);

        wepHolder.CreateWeapon(wepName);
        Transform holsterSpine = SearchHierarchyForBone(characterTransform, "Character_Spine");
        wepHolder.SetHolsterPosition(0, holsterSpine, new Vector3(0, 0.626f, -0.275f));
        Transform holsterUpLeg = SearchHierarchyForBone(characterTransform, "Character_RightUpLeg");
        wepHolder.SetHolsterPosition(1, holsterUpLeg, new Vector3(0.22f, -0.085f, 0));
        Transform hand = SearchHierarchyForBone(characterTransform, "Character_RightHand");

        wepHolder.setHand(hand);
        wepManager.allGuns = wepHolder.getAllGun();

        int[] att1 = (int[])photonView.owner.customProperties["weapon_01"];
        int[] att2 = (int[])photonView.owner.customProperties["weapon_02"];
        proxxySetUpAttachment(att1, 0);
        proxxySetUpAttachment(att2, 1);

        charAnimator.SetAnimator(characterTransform.GetComponent<Animator>());
        setUpHitbox(teamMate);
        InitializeProxyWeapon();
        // Unboxing throws if the property is absent. currentWeaponIndex is still -1 at this point,
        // so ProxySelectWeapon always applies the slot.
        int wIndex = (int)photonView.owner.customProperties["weaponIdex"];
        ProxySelectWeapon(wIndex);
    }

    /// <summary>
    /// All five types, 0 to 4, are hidden first and then each listed type is shown. An empty array
    /// therefore leaves everything hidden, and duplicate entries are harmless.
    /// </summary>
    void proxxySetUpAttachment(int[] att, int index)
    {
        WepAttachmentComponent attHolder = wepHolder.getWeaponAttachmentHolder(index);
        for (int i = 0; i < 5; i++)
        {
           attHolder.showAttachment((MP_attachmentType)i, false);
        }
        for (int i = 0; i < att.Length; i++)
        {
            attHolder.showAttachment((MP_attachmentType)att[i], true);
        }
    }

    /// <summary>
    /// Proxies take only the range from the slot's info, plus muzzle scaling, not the owner's full
    /// SetupWeapon.
    /// </summary>
    void InitializeProxyWeapon()
    {
        for (int i = 0; i < 2; i++)
        {
            MP_WeaponInfo info = MP_WeaponInfoManager.GetInstance().getWeaponInfo(i);
            wepManager.allGuns[i].setupMuzzleScale();
            wepManager.allGuns[i].ProxySetupWeapon(info.range, wepManager, camManager,this);
        }
    }

    /// <summary>
    /// Runs the same steps as FirstWeaponSelect, plus an RPC to the other clients only. The owner
    /// therefore never runs ProxySelectWeapon for its own switch.
    /// </summary>
    public void SelectWeapon(int index)
    {
        ExitGames.Client.Photon.Hashtable weaponProp = new ExitGames.Client.Photon.Hashtable();
        weaponProp.Add("weaponIdex", index);
        photonView.owner.SetCustomProperties(weaponProp);
        MP_Gun newWep = wepHolder.SetWeapon(index);
        wepManager.SelectWeapon(newWep);
        currentWeaponIndex = index;
        currentGun = newWep; 
        moveController.UpdateMobility(weaponMobility[index]);
        moveController.UpdateAimMobility(aimMobility[index]);
        RephressHandPosition(index);
        photonView.RPC("ProxySelectWeapon", PhotonTargets.Others, index);
        charAnimator.ChangeAnimator(wepHolder.getAnimatorController());
    }

    [PunRPC]
    public void ProxySelectWeapon(int index)
    {
        // Skips repeats. For example, a slot-1 RPC arriving after setProxyCharacter has already
        // selected slot 1 from the property does nothing.
        if (currentWeaponIndex == index)
            return;

        currentWeaponIndex = index;
        MP_Gun newWep = wepHolder.SetWeapon(currentWeaponIndex);
        wepManager.ProxySelectWeapon(newWep);
        charAnimator.ChangeAnimator(wepHolder.getAnimatorController());
    }

    /// <summary>
    /// Owner overload: each hitbox receives isMine, which SetCharacter sets to true.
    /// </summary>
    void setUpHitbox()
    {
        for (int i = 0; i < allHitbox.Count; i++)
        {
            allHitbox[i].MP_Setup(characterGameObject, dmgManager, this, isMine);
        }
    }

   void setUpHitbox(bool teamMate)
    {
        for (int i = 0; i < allHitbox.Count; i++)
        {
            allHitbox[i].Proxy_MP_Setup(characterGameObject, dmgManager, this);
        }
    }

    /// <summary>
    /// Runs separately from setProxyCharacter and gives the team-mate flag to every hitbox.
    /// </summary>
    public void InitProxyHitBox(bool teamMate)
    {
        for (int i = 0; i < allHitbox.Count; i++)
        {
            allHitbox[i].MP_Init_Setup(teamMate);
        }
    }

    /// <summary>
    /// Picks the IK target from the current gun's WeaponHelper; a grip counts as held only if the
    /// weapon has a Grip entry. With neither IK nor a grip helper, IK is turned off. With IK but no
    /// grip helper, or no held grip, handPosition is used. A grip helper with a held grip uses
    /// gripHandPosition. A grip helper without IK or a held grip changes nothing. The two SetUP
    /// branches exclude each other.
    /// </summary>
    void RephressHandPosition(int index)
    {
        bool usesAnimIK = wepManager.currentGun.GetComponent<WeaponHelper>().useIK;
        bool gripHelper = wepManager.currentGun.GetComponent<WeaponHelper>().usingGrip;
        bool holdingGrip = false;
        if (MP_WeaponInfoManager.GetInstance().getAttachment(allWeaponName[index], MP_attachmentType.Grip) != null)
        {
            holdingGrip = usesGrip[index];
        }

        if (!usesAnimIK && !gripHelper)
        {
            playerIK.useIk = false;
            return;
        }
        if ((usesAnimIK && !gripHelper) || (usesAnimIK && !holdingGrip))
        {
            playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().handPosition);
        }
        if (gripHelper && holdingGrip)
        {
            playerIK.SetUP(wepManager.currentGun.GetComponent<WeaponHelper>().gripHandPosition);
        }
    }

    public int getCurrentWeaponIndex()
    {
        return currentWeaponIndex;
    }

    public bool CanSwitchWeapon()
    {
        return wepManager.canSwitchGun();
    }

    public bool isOwner()
    {
        return photonView.isMine;
    }

    /// <summary>
    /// Slot 0 goes to 1, and anything else, including -1, goes to 0. Nothing happens, not even the
    /// camera toggle, while the weapon manager forbids switching.
    /// </summary>
    public void ToggleWeapon()
    {
        if (CanSwitchWeapon())
        {
            camManager.ToggleWeapon();
            int index = getCurrentWeaponIndex() == 0 ? 1 : 0;
            SelectWeapon(index);
        }
    }

    /// <summary>
    /// Movement and camera control always change together.
    /// </summary>
    public void EnablePlayerControl(bool val)
    {
        if (val)
        {
            moveController.EnablePlayerControl();
            camManager.EnableCameraController(true);
            return;
        }
        moveController.DisablePlayer();
        camManager.EnableCameraController(false);
    }

    public void setCamKiller(Transform p)
    {
        camManager.SetTarget(p);
    }
    /// <summary>
    /// Sets isDead and puts the weapon manager into its dead state; Revive reverses both.
    /// </summary>
    public void Dead()
    {
        isDead = true;
        wepManager.Dead(true);
    }

    public void Revive()
    {
        isDead = false;
        wepManager.Dead(false);
    }

    /// <summary>
    /// Recursive depth-first search that checks current before its children. It returns the first
    /// exact name match, or null if nothing matches.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
            return current;

        for (int i = 0; i < current.childCount; i++)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }
    public Transform getTransfrom()
    {
        return playerTransform;
    }

}
