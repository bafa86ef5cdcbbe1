/*
 * Pushes the LAN or master-server panel from its two buttons; the third button pops back.
 */
using UnityEngine;
using UnityEngine.UI;

//Net界面
class Net : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_lanPanel;
	public GameObject m_msPanel;

	public Button m_lan;
	public Button m_ms;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_menu.PanelButton(m_lanPanel, m_lan);
		m_menu.PanelButton(m_msPanel, m_ms);
		m_menu.BackButton(m_back);
	}
}
