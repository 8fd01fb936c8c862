/*
 * Spins its object around the world up axis at a frame-rate-independent speed.
 */
using UnityEngine;

namespace CodeStage.AntiCheat.Examples
{
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1, 100)]
		public float speed = 5;

		void Update()
		{
			transform.Rotate(0, speed * Time.deltaTime, 0);
		}
	}
}
