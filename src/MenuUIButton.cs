/*
 * Shows one menu entry's model with a lock overlay and spins the model while the entry is
 * unlocked. refresh must run first to find the child named "Weapon"; SetMenu then sets the lock
 * state and may snap the model to face 180 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUIButton : MonoBehaviour
{
    public string _name;
    public bool unlocked;
    public Transform objectTrans;
    public GameObject lockedSprite;
    public MenuManager menuManager;
    public  bool rotate = true;
    public bool snap = true;
    public float rotateSpeed = 10f;

    [AdvancedInspector.Inspect]
    public void getName()
    {
        _name = transform.name;
    }

    [AdvancedInspector.Inspect]
    public void refresh()
    {
        _name = transform.name;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "Weapon")
            {
                objectTrans = transform.GetChild(i);
                break;
            }
        }
    }
    public void SetMenu(bool _unlocked)
    {
        unlocked = _unlocked;
        lockedSprite.SetActive(!unlocked);

        if(snap)
        {
            objectTrans.rotation = Quaternion.Euler(0f, 180f, 0f);          
        }

    }

    void Update()
    {
        if (unlocked && rotate)
        {
            // rotateSpeed is degrees per second around the model's local up axis.
            objectTrans.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);
        }
    }
}
