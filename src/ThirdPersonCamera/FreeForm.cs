/*
 * Minimal free-look component that needs a ThirdPersonCamera.CameraController beside it. UpdateCam
 * sets the rotation straight from yaw and pitch without smoothing, while the x and y fields are
 * only reset in Start.
 */
using UnityEngine;

namespace ThirdPersonCamera
{
	[RequireComponent(typeof(CameraController))]
	public class FreeForm : MonoBehaviour
	{
		public Vector2 mouseSensitivity = new Vector2(1.5f, 1f);

		public Vector2 controllerSensitivity = new Vector2(1f, 0.7f);

		public float maxAngle = 45f;

		[HideInInspector]
		public float x;

		[HideInInspector]
		public float y;

		private CameraController cameraController;

		public FreeForm()
		{
		}

		public void Start()
		{
			this.cameraController = base.GetComponent<CameraController>();
			this.x = 0f;
			this.y = 0f;
		}

		public void UpdateCam(float x, float y)
		{
			base.transform.rotation = Quaternion.Euler(y, x, 0f);
		}
	}
}
