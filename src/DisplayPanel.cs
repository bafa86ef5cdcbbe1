/*
 * Binds the display-options screen to the shared Display settings. Each ValueBool is loaded from
 * its Display field, writes changes back through its m_onValueChanged handler, and is advanced by
 * its paired Next button. The theme button opens the theme panel, and the back button saves the
 * config before leaving the screen.
 */
using UnityEngine;
using UnityEngine.UI;

class DisplayPanel : MonoBehaviour {
	public Menu m_menu;
	public GameObject m_themePanel;
	public Button m_themeButton;
	public Button m_clearAnimNext;
	public ValueBool m_clearAnim;
	public Button m_smoothMoveNext;
	public ValueBool m_smoothMove;
	public Button m_dropBeamNext;
	public ValueBool m_dropBeam;
	public Button m_lockColorNext;
	public ValueBool m_lockColor;
	public Button m_lockShadowNext;
	public ValueBool m_lockShadow;
	public Button m_back;

	void Start() {
		m_menu.PanelButton(m_themePanel, m_themeButton);

		var d = m_menu.m_c.m_display;
		// The value is set before the handler is attached, so loading it cannot trigger the
		// write-back to Display.
		m_clearAnim.Value = d.m_clearAnim;
		m_clearAnim.m_onValueChanged += (bool value) => {
			d.m_clearAnim = value;
		};
		m_clearAnimNext.onClick.AddListener(m_clearAnim.Next);

		m_smoothMove.Value = d.m_smoothMove;
		m_smoothMove.m_onValueChanged += (bool value) => {
			d.m_smoothMove = value;
		};
		m_smoothMoveNext.onClick.AddListener(m_smoothMove.Next);

		m_dropBeam.Value = d.m_dropBeam;
		m_dropBeam.m_onValueChanged += (bool value) => {
			d.m_dropBeam = value;
		};
		m_dropBeamNext.onClick.AddListener(m_dropBeam.Next);

		m_lockColor.Value = d.m_lockColor;
		m_lockColor.m_onValueChanged += (bool value) => {
			d.m_lockColor = value;
		};
		m_lockColorNext.onClick.AddListener(m_lockColor.Next);

		m_lockShadow.Value = d.m_lockShadow;
		m_lockShadow.m_onValueChanged += (bool value) => {
			d.m_lockShadow = value;
		};
		m_lockShadowNext.onClick.AddListener(m_lockShadow.Next);

		m_back.onClick.AddListener(() => {
			// The config is stored before Pop, so the toggled values are saved on the way out.
			m_menu.StoreConfig();
			m_menu.Pop();
		});
	}
}
