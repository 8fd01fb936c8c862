// Stand-in for Unity (UnityEngine): Camera as a perspective projection (nothing drawn) and frustum tests.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// Read-only and taken from the whole screen here, while Unity lets aspect be set and
        /// otherwise derives it from the camera's own viewport rect.
        /// </summary>
        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Transform t = transform;
            Vector3 dir = t.rotation * new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, 1f);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point inside.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, forward = t.forward;
            Quaternion r = t.rotation;
            float v = camera.fieldOfView * 0.5f * Mathf.Deg2Rad, h = Mathf.Atan(Mathf.Tan(v) * camera.aspect);
            return new[]
            {
                new Plane(r * new Vector3(Mathf.Cos(h), 0f, Mathf.Sin(h)), p),
                new Plane(r * new Vector3(-Mathf.Cos(h), 0f, Mathf.Sin(h)), p),
                new Plane(r * new Vector3(0f, Mathf.Cos(v), Mathf.Sin(v)), p),
                new Plane(r * new Vector3(0f, -Mathf.Cos(v), Mathf.Sin(v)), p),
                new Plane(forward, p + forward * camera.nearClipPlane),
                new Plane(-forward, p + forward * camera.farClipPlane)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                if (plane.GetDistanceToPoint(bounds.center) + e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z) < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
