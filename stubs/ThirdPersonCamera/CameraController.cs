// Stand-in for Third Person Camera: the controller that follows the target at an offset.
using UnityEngine;

namespace ThirdPersonCamera
{
    public class CameraController : MonoBehaviour
    {
        public Transform target;
        public Vector3 desiredVector;

        // After the rotation is set in Update: the camera sits at the target plus the offset turned by its rotation.
        void LateUpdate()
        {
            if (target != null)
                transform.position = target.position + transform.rotation * desiredVector;
        }
    }
}
