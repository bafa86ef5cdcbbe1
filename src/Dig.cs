/*
 * Dig-mode setup screen. It loads apm, min and max from the dig config and keeps min below max. On
 * start it writes the values back and launches the game in DIG mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TetrisModel;
using TetrisModel.Game;

class Dig : MonoBehaviour {
	public Menu m_menu;
	public ValueInt m_apm;
	public ValueInt m_min;
	public ValueInt m_max;

	public Button m_start;

	public Button m_back;

	void Start() {
		var c = m_menu.m_c;
		var dc = c.m_gc.m_digConfig;
		m_apm.Value = dc.m_apm;
		m_min.Value = dc.m_min;
		m_max.Value = dc.m_max;
		m_min.m_onValueChanged += (int value) => {
			if (m_min.Value < m_max.Value) {
				return;
			}
			// For example, with max 5, setting min to 5 pushes min back to 4.
			m_min.Value = m_max.Value - 1;
		};
		m_max.m_onValueChanged += (int value) => {
			if (m_min.Value <= m_max.Value) {
				return;
			}
			// Max is corrected only when strictly below min, to min + 1.
			m_max.Value = m_min.Value + 1;
		};
		m_start.onClick.AddListener(() => {
			c.m_mode = Mode.DIG;
			dc.m_apm = m_apm.Value;
			dc.m_min = m_min.Value;
			dc.m_max = m_max.Value;
			m_menu.GameStart();
		});
		m_menu.BackButton(m_back);
	}
}
