/*
 * Keeps the main camera's Rotate angle in a static field that outlives instances: SetAngle saves
 * it, and EnterNewScene writes it back to the camera.
 */
using UnityEngine;
using Common;

class CameraRotation : USingleton<CameraRotation> {
	static float g_angle = 0;

	protected override void EnterNewScene() {
		var rotate = Camera.main.GetComponent<Rotate>();
		rotate.Angle = g_angle;
	}

	public static void SetAngle() {
		var rotate = Camera.main.GetComponent<Rotate>();
		g_angle = rotate.Angle;
	}
}
