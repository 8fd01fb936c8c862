using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multiplayer loadout of two guns built by name, slot 0 primary and slot 1 secondary. The gun not
/// in the hand sits on its holster; holsters, holsterPosition and holsterScale are indexed by slot.
/// </summary>
public class MP_WeaponHolder : MonoBehaviour
{
    public Transform[] holsters = new Transform[2];
    public Vector3[] holsterPosition = new Vector3[2];
    public Vector3[] holsterScale = { Vector3.one, Vector3.one };

    public GameObject[] allWeapons = new GameObject[2];
    public MP_Gun currentGun;
    public int currentIndex;
    Transform Hand;

    public void CreateWeapon(string[] weaponNames)
    {
        for (int i = 0; i < 2; i++)
        {
            allWeapons[i] = Instantiate(ObjectManager.getWeapon(weaponNames[i], true)) as GameObject;
            allWeapons[i].name = weaponNames[i];
            Holster(i);
        }
    }

    public MP_Gun SetWeapon(int index)
    {
        Holster(index == 1 ? 0 : 1);
        currentIndex = index;
        currentGun = allWeapons[index].GetComponent<MP_Gun>();

        Transform wep = allWeapons[index].transform;
        wep.parent = Hand;
        wep.localPosition = Vector3.zero;
        wep.localRotation = Quaternion.identity;
        wep.localScale = Vector3.one;
        return currentGun;
    }

    public void setHand(Transform _hand)
    {
        Hand = _hand;
    }

    void Holster(int index)
    {
        Transform wep = allWeapons[index].transform;
        wep.parent = holsters[index];
        wep.localPosition = holsterPosition[index];
        wep.localRotation = Quaternion.identity;
        wep.localScale = holsterScale[index];
    }

    // Moves the holster onto a bone of the fighter; a gun holstered there moves with it.
    public void SetHolsterPosition(int index, Transform holder, Vector3 offset)
    {
        holsters[index].parent = holder;
        holsters[index].localPosition = offset;
        holsters[index].localScale = Vector3.one;
    }

    public List<MP_Gun> getAllGun()
    {
        List<MP_Gun> guns = new List<MP_Gun>();
        for (int i = 0; i < 2; i++)
        {
            guns.Add(allWeapons[i].GetComponent<MP_Gun>());
        }
        return guns;
    }

    public RuntimeAnimatorController getAnimatorController()
    {
        return allWeapons[currentIndex].GetComponent<WeaponHelper>().playerController;
    }

    public WepAttachmentComponent getWeaponAttachmentHolder(int index)
    {
        return allWeapons[index].GetComponent<WepAttachmentComponent>();
    }
}
