/*
 * Default input settings: keyboard keys in m_keyboards, an eight-entry zone-to-InputType table,
 * and two zone anchor positions.
 */
using UnityEngine;
using TetrisModel;

public class InputConfig {
	public KeyCode[] m_keyboards;
	public InputType[] m_zones;
	public DVec2 m_zoneLeftPos;
	public DVec2 m_zoneRightPos;

	public InputConfig() {
		m_keyboards = new KeyCode[] {
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.DownArrow,
			KeyCode.Space,
			KeyCode.Z,
			KeyCode.X,
			KeyCode.A,
			KeyCode.C,
			KeyCode.Escape
		};
		// SoftDrop appears twice, so two zones trigger it.
		m_zones = new InputType[] {
			InputType.HardDrop, InputType.SoftDrop, InputType.SoftDrop, 
			InputType.Hold, InputType.AntiClockWise, InputType.ClockWise,
			InputType.Left, InputType.Right,
		};
		m_zoneLeftPos = new DVec2(40, 40);
		// The negative x mirrors the left anchor's offset.
		m_zoneRightPos = new DVec2(-40, 40);
	}
}
