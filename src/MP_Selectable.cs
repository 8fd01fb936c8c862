/*
 * Marks a selectable item as locked or unlocked by swapping the shader on its materials and
 * showing or hiding a lock sprite; inspector buttons fill in its name, materials and sprite from
 * the scene object.
 */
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
        Selectable selectable = GetComponent<Selectable>();
        allMaterial = new List<Material>();
        // Points at the Selectable component's own list rather than copying it.
        allMaterial = selectable.allMaterial;
    }

    [InspectAttribute]
    public void disableLockSpriteGO()
    {
        // Takes the second child as the lock sprite, hides it and clears the field, so
        // processLockState skips it afterwards.
        lockSpriteGO = transform.GetChild(1).gameObject;

        lockSpriteGO.SetActive(false);

        lockSpriteGO = null;
    }

    [InspectAttribute]
    public void SetSprite()
    {
        lockSpriteGO.GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    public void processLockState(Shader defaultShader, Shader greyShader, bool unlocked)
    {

        Shader shader = (unlocked) ? defaultShader : greyShader;

        for (int i = 0; i < allMaterial.Count; i++)
        {
            // Changes each listed Material itself, so every renderer sharing that material changes
            // too.
            allMaterial[i].shader = shader;
        }

        if (lockSpriteGO != null)
        {
            lockSpriteGO.SetActive(!unlocked);
        }
    }

    [InspectAttribute]
    void getName()
    {
        selectionName = transform.name;
    }
}
