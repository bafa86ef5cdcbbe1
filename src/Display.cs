/*
 * Holds display options with their defaults. Color maps a Mino to a color by using its enum value
 * as an index into m_minoColors and appending the given alpha.
 */
using UnityEngine;
using TetrisModel;

public class Display {
	public int m_themeIndex;
	public bool m_clearAnim;
	public bool m_smoothMove;
	public bool m_dropBeam;
	public bool m_lockColor;
	public bool m_lockShadow;
	public DVec3[] m_minoColors;
	public int m_ghostDisappear;
	public double m_shadowDuration;
	public double m_shadowTargetScale;
	public DVec3 m_lockTargetColor;

	public Display() {
		m_themeIndex = 0;
		m_clearAnim = true;
		m_dropBeam = true;
		m_smoothMove = true;
		m_lockColor = true;
		m_lockShadow = true;
		// Index 0 is black, and the table has nine entries, so Color needs a mino value from 0 to
		// 8.
		m_minoColors = new DVec3[] {
			new DVec3(0.0, 0.0, 0.0),
			new DVec3(0.0, 1.0, 1.0),
			new DVec3(1.0, 1.0, 0.0),
			new DVec3(0.5, 0.0, 0.5),
			new DVec3(0, 1, 0),
			new DVec3(1, 0, 0),
			new DVec3(0, 0, 1),
			new DVec3(1, 0.6, 0),
			new DVec3(0.5, 0.5, 0.5),
		};
		m_ghostDisappear = 3;
        // These are float literals widened to double, so the stored values differ slightly from
        // exactly 0.1 and 1.4.
        m_shadowDuration = 0.1f;
        m_shadowTargetScale = 1.4f;

		m_lockTargetColor = new DVec3(0.5, 0.5, 0.5);
	}

	public DVec4 Color(Mino mino, float alpha) {
		var rgb = m_minoColors[(int)mino];
		return new DVec4(rgb.m_x, rgb.m_y, rgb.m_z, alpha);
	}
}
