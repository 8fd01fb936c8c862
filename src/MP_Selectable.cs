using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class MP_Selectable : MonoBehaviour
{
    public string selectionName;
    public List<Material> allMaterial;

    public GameObject lockSpriteGO;

    public MP_Selectable()
    {

    }
    public GameObject getGO()
    {
        return gameObject;
    }

    [InspectAttribute]
    public void getMaterail()
    {
        Selectable Item = GetComponent<Selectable>();
        allMaterial = new List<Material>();
        allMaterial = Item.allMaterial;
    }

    [InspectAttribute]
    public void disableLockSpriteGO()
    {
        lockSpriteGO = transform.GetChild(1).gameObject;

        lockSpriteGO.SetActive(false);

        lockSpriteGO = null;
    }

    [InspectAttribute]
    public void SetSprite()
    {
        lockSpriteGO.GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    public void processLockState(Shader defaultS, Shader greyS, bool state)
    {

        Shader _shader = (state) ? defaultS : greyS;

        for (int i = 0; i < allMaterial.Count; i++)
        {
            allMaterial[i].shader = _shader;
        }

        if (lockSpriteGO != null)
        {
            lockSpriteGO.SetActive(!state);
        }
    }

    [InspectAttribute]
    void getName()
    {
        selectionName = transform.name;
    }
}
