/*
 * Drives one attachment button. It is hidden completely when unavailable. Otherwise the lock
 * overlay shows when locked, the holder shows when unlocked, and the selected marker follows the
 * selected flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectableAttachmentUI : MonoBehaviour
{
    public GameObject LockGO;
    public GameObject selectedGO;
    public GameObject selectedHolderGO;
    public Image selectedSprite;
    public void SetAttachment(bool unlocked, bool _available, bool selected)
    {


        gameObject.SetActive(_available);
        if (!_available)
        {
            return;
        }
        selectedHolderGO.SetActive(unlocked);
        LockGO.SetActive(!unlocked);
        selectedGO.SetActive(selected);

    }
    public void DisableButton()
    {
        gameObject.SetActive(false);
    }

}
