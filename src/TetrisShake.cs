/*
 * Converts the shake value from degrees to radians and applies it as a Y rotation.
 */
using UnityEngine;
using Common;

class TetrisShake : Shake {
	protected override void UpdateShake(float t) {
		transform.localRotation = UTools.AngleY2Quaternion(Mathf.Deg2Rad * t);
	}
}
