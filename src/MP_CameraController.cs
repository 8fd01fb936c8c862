/*
 * A camera controller component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class MP_CameraController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
