using UnityEngine;

public class Billboard : MonoBehaviour {
	private void Start() {
		this.cam = Camera.main;
	}

	private void LateUpdate() {
		if (this.cam == null) {
			this.cam = Camera.main;
		}
		// The camera is looked up again in case it did not exist at Start or was replaced.
		base.transform.LookAt(this.cam.transform, this.cam.transform.up);
		base.transform.localScale = Vector3.one * this.CalculateGizmoScale(base.transform.position) * this.size;
		Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
		base.transform.localRotation = Quaternion.Euler(eulerAngles);
	}

	private float CalculateGizmoScale(Vector3 pos) {
		float num = Vector3.Dot(pos - this.cam.transform.position, this.cam.transform.forward);
		float num2 = (float)this.cam.pixelWidth;
		float num3 = (float)this.cam.pixelHeight;
		// The scale grows with depth along the camera's forward axis, keeping an on-screen size
		// roughly constant.
		float num4 = Mathf.Sqrt(num2 * num2 + num3 * num3) * Mathf.Tan(this.cam.fieldOfView * 0.0174532924f);
		// The floor keeps the scale positive when the object is level with or behind the camera.
		return Mathf.Max(0.0001f, num / num4 * 100f);
	}

	private Camera cam;
	public float size = 1f;
}
