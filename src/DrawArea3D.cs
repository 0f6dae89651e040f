/*
 * Maps a canvas point into the min–max box, then through the matrix into 3D.
 */
using UnityEngine;
	
public class DrawArea3D : DrawArea {
	public Matrix4x4 matrix;

	public DrawArea3D(Vector3 min, Vector3 max, Matrix4x4 matrix) : base(min, max) {
		this.matrix = matrix;
	}

	public override Vector3 Point(Vector3 p) {
		// Canvas x 0–100, box x 0–10: p.x 50 gives 0.5, then 5; z is scaled without normalising.
		return matrix.MultiplyPoint3x4(Vector3.Scale(new Vector3((p.x - this.canvasMin.x) / (this.canvasMax.x - this.canvasMin.x), (p.y - this.canvasMin.y) / (this.canvasMax.y - this.canvasMin.y), p.z), max - min) + min);
	}
}
