/*
 * Collects the master server address. Start fills the fields from the config. Connect validates
 * the port, saves the IP and port, points Unity's MasterServer at them and pushes the
 * master-server client panel. No connection is opened here; later MasterServer calls use these
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

class MS : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_msClientPanel;

	public InputField m_ip;
	public InputField m_port;
	public Button m_connect;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		Config config = m_menu.m_c;
		m_ip.text = config.m_msIP;
		m_port.characterValidation = InputField.CharacterValidation.Integer;
		m_port.text = config.m_msPort.ToString();

		m_connect.onClick.AddListener(Connect);
		m_menu.BackButton(m_back);
	}

	private void Connect()
	{
		int port;
		if (!Global.ValidatePort(m_port.text, out port)) return;

		Config config = m_menu.m_c;
		config.m_msIP = m_ip.text;
		config.m_msPort = port;
		m_menu.StoreConfig();

		MasterServer.ipAddress = config.m_msIP;
		MasterServer.port = config.m_msPort;

		m_menu.Push(m_msClientPanel);
	}
}
