namespace Apex.WorldGeometry
{
	using UnityEngine;

	/// <summary>
	/// Height map that covers no point: its bounds have zero size, Contains and TrySampleHeight
	/// always return false, and every sample gives the same fixed height.
	/// </summary>
	public class ZeroHeightMap : IHeightMap {
		#region Private Fields
		private Bounds _bounds = new Bounds(Vector3.zero, Vector3.zero);
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets the bounds, in world space, that this <see cref="IHeightMap"/> represents.
		/// </summary>
		/// <value>The bounds.</value>
		public Bounds bounds {
			get {
				return _bounds;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the height map is aligned with the Unity grid. That means that for x incrementing one unit, 
		/// z will increment one unit as well. This can be used for optimization.
		/// </summary>
		/// <value><c>true</c> if the height map is aligned with the grid; otherwise, <c>false</c>.</value>
		public bool isGridBound {
			get {
				return false;
			}
		}
		/// <summary>
		/// Zero, because there is no sampled grid to step through.
		/// </summary>
		public float granularity  {
			get {
				return 0;
			}
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Samples the height.
		/// </summary>
		/// <returns>The height.</returns>
		/// <param name="position">Position.</param>
		public float SampleHeight(Vector3 position) {
			// Every position returns this same fixed value, so callers get one constant height
			// however they query.
			return -10000f;
		}

		/// <summary>
		/// Determines whether this <see cref="IHeightMap"/> is able to sample height at the given position. 
		/// When returning true, the out-parameter height will contains the actual height at the given position in world space coordinates.
		/// </summary>
		/// <returns><c>true</c> if able to sample height; otherwise, <c>false</c>.</returns>
		/// <param name="position">Position.</param>
		/// <param name="height">Height.</param>
		public bool TrySampleHeight(Vector3 position, out float height) {
			// The out parameter must be assigned, so the fixed value is written even though the
			// call reports failure.
			height = -10000f;
			return false;
		}

		/// <summary>
		/// Determines whether this <see cref="IHeightMap"/> a height value for the specified position in world coordinates.
		/// </summary>
		/// <returns><c>true</c> if the specified position contains a height value; otherwise, <c>false</c>.</returns>
		/// <param name="pos">Position.</param>
		public bool Contains(Vector3 pos) {
			return false;
		}
		#endregion
	}
}
