/*
 * Pushes the server or client panel onto the Menu stack from its two buttons; the third button
 * pops back.
 */
using UnityEngine;
using UnityEngine.UI;

//Lan界面
class Lan : MonoBehaviour
{
	public Menu m_menu;

	public GameObject m_serverPanel;
	public GameObject m_clientPanel;

	public Button m_server;
	public Button m_client;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_menu.PanelButton(m_serverPanel, m_server);
		m_menu.PanelButton(m_clientPanel, m_client);
		m_menu.BackButton(m_back);
	}
}
