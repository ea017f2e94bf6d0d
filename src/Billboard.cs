/*
 * Keeps an object facing the main camera and scales it with its distance, so it keeps a steady
 * on-screen size.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	private void Start() {
		this.cam = Camera.main;
	}

	private void LateUpdate() {
		if (this.cam == null) {
			this.cam = Camera.main;
		}
		base.transform.LookAt(this.cam.transform, this.cam.transform.up);
		base.transform.localScale = Vector3.one * this.CalculateGizmoScale(base.transform.position) * this.size;
		base.transform.localRotation = Quaternion.Euler(base.transform.localRotation.eulerAngles);
	}

	private float CalculateGizmoScale(Vector3 pos) {
		// Depth is the distance along the camera's forward axis, not the straight-line distance.
		float depth = Vector3.Dot(pos - this.cam.transform.position, this.cam.transform.forward);
		float width = this.cam.pixelWidth;
		float height = this.cam.pixelHeight;
		// For example, 1920x1080 with a 60° field of view gives about 2203 × 1.732 ≈ 3815, so
		// depth 10 yields 0.26. The floor keeps the scale above zero for objects at or behind the
		// camera.
		float screenSize = Mathf.Sqrt(width * width + height * height) * Mathf.Tan(this.cam.fieldOfView * Mathf.Deg2Rad);
		return Mathf.Max(0.0001f, depth / screenSize * 100f);
	}

	private Camera cam;
	public float size = 1f;
}
