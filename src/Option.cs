/*
 * Routes to the option subpanels through the Menu stack. The input-method button picks its panel
 * by device type: the keyboard panel on desktop, the zone panel on handheld, and nothing on any
 * other type. Back saves the config before popping, so changes made in the subpanels persist when
 * the user leaves here.
 */
using UnityEngine;
using UnityEngine.UI;

//Option界面
class Option : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_languagePanel;
	public GameObject m_displayPanel;
	public GameObject m_keyboardOptionPanel;
	public GameObject m_zoneOptionPanel;
	public GameObject m_tuningPanel;
	public GameObject m_infoPanel;
	public GameObject m_robotPanel;
	public GameObject m_staffPanel;

	public Button m_language;
	public Button m_display;
	public Button m_inputMethod;
	public Button m_tuning;
	public Button m_info;
	public Button m_robot;
	public Button m_staff;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_menu.PanelButton(m_languagePanel, m_language);
		m_menu.PanelButton(m_displayPanel, m_display);
		m_inputMethod.onClick.AddListener(delegate()
		{
			// Console and unknown device types fall to default and open no panel.
			switch (SystemInfo.deviceType)
			{
				case DeviceType.Desktop:
					m_menu.Push(m_keyboardOptionPanel);
					break;
				case DeviceType.Handheld:
					m_menu.Push(m_zoneOptionPanel);
					break;
				default:
					break;
			}
		});
		m_menu.PanelButton(m_tuningPanel, m_tuning);
		m_menu.PanelButton(m_infoPanel, m_info);
		m_menu.PanelButton(m_robotPanel, m_robot);
		m_menu.PanelButton(m_staffPanel, m_staff);
		m_back.onClick.AddListener(delegate()
		{
			m_menu.StoreConfig();
			m_menu.Pop();
		});
	}
}
