/*
 * Places 2D canvas points inside a min–max box, then transforms them by a matrix for drawing in
 * 3D.
 */
using UnityEngine;

public class DrawArea3D : DrawArea {

	public Matrix4x4 matrix;

	public DrawArea3D (Vector3 min, Vector3 max, Matrix4x4 matrix) : base(min, max) {
		this.matrix = matrix;
	}

	public override Vector3 Point (Vector3 p) {
		// Example: an x halfway across the canvas lands halfway between min.x and max.x; p.z is
		// already treated as a fraction.
		return matrix.MultiplyPoint3x4(Vector3.Scale(new Vector3( (p.x-canvasMin.x) / (canvasMax.x-canvasMin.x), (p.y-canvasMin.y) / (canvasMax.y-canvasMin.y), p.z ), max-min) + min);
	}
}
