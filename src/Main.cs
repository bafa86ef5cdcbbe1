/*
 * Top menu: three buttons push their panels, and the quit button saves the config before exiting.
 * Each time this panel is enabled, the quit button is disabled for m_quitWait seconds, which
 * blocks quitting for that time after returning here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//Main界面
class Main : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_startGamePanel;
	public GameObject m_netPanel;
	public GameObject m_optionPanel;

	public Button m_start;
	public Button m_network;
	public Button m_option;
	public Button m_quit;
	/// <summary>
	/// Seconds the quit button stays disabled after each enable; 0.5 by default.
	/// </summary>
	public float m_quitWait = .5f;

	// Use this for initialization
	void Start()
	{
		m_menu.PanelButton(m_startGamePanel, m_start);
		m_menu.PanelButton(m_netPanel, m_network);
		m_menu.PanelButton(m_optionPanel, m_option);
		m_quit.onClick.AddListener(delegate()
		{
			m_menu.StoreConfig();
			Application.Quit();
		});
	}

	void OnEnable()
	{
		StartCoroutine(QuitWait());
	}

	IEnumerator QuitWait()
	{
		m_quit.interactable = false;
		yield return new WaitForSeconds(m_quitWait);
		m_quit.interactable = true;
	}
}
