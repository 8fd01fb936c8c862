using UnityEngine;
using UnityEngine.UI;

public class JoystickHelper : MonoBehaviour
{

    public Image parentImage;
    Image own;

    // Use this for initialization
    void Start()
    {
        own = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Mirrors the parent image every frame, so this image shows only while the parent is
        // active and enabled.
        own.enabled = parentImage.isActiveAndEnabled; ;

    }
}
