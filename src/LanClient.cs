/*
 * Connects to a LAN host. Start fills the IP and port fields from the config. Connect validates
 * the port, saves both values and calls Network.Connect. Unity's network messages
 * OnConnectedToServer and OnFailedToConnect report the outcome, and only a successful connection
 * pushes the room panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

//LanClient界面
class LanClient : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_roomPanel;

	public InputField m_ip;
	public InputField m_port;
	public Button m_connect;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_connect.onClick.AddListener(Connect);
		m_menu.BackButton(m_back);

		Config config = m_menu.m_c;
		m_ip.text = config.m_connectIP;
		m_port.characterValidation = InputField.CharacterValidation.Integer;
		m_port.text = config.m_connectPort.ToString();
	}

	private void Connect()
	{
		int port;
		// An invalid port returns silently, and nothing is saved.
		if (!Global.ValidatePort(m_port.text, out port)) return;

		Config config = Singleton<Config>.Instance;
		config.m_connectIP = m_ip.text;
		config.m_connectPort = port;

		// Settings are persisted before the attempt, so they are kept even when the connection
		// fails.
		m_menu.StoreConfig();

		NetworkConnectionError err = Network.Connect(m_ip.text, port);

		// NoError only means the attempt began; success or failure arrives later through the
		// callbacks below.
		if (err == NetworkConnectionError.NoError) 
			return;

		USingleton<Message>.InstanceComponent.Add(err.ToString(), 2.0f);

	}

	void OnConnectedToServer()
	{
		string str = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_connectedKey);
		USingleton<Message>.InstanceComponent.Add(str, 2.0f);

		m_menu.Push(m_roomPanel);

	}

	void OnFailedToConnect(NetworkConnectionError err)
	{
		USingleton<Message>.InstanceComponent.Add(err.ToString(), 2.0f);
	}
}
