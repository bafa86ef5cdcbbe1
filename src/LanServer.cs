/*
 * Hosts a LAN game. Start shows this machine's IP and the saved listen port. Listen validates the
 * port, saves it and starts a server. Unity network messages report when the server is up and when
 * a player joins; a join pushes the room panel. Back disconnects before popping, so leaving this
 * panel stops hosting.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

//LanServer界面
class LanServer : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_roomPanel;

	public Text m_ip;
	public InputField m_port;
	public Button m_listen;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_listen.onClick.AddListener(Listen);
		m_back.onClick.AddListener(Back);

		m_ip.text = Network.player.ipAddress;
		m_port.characterValidation = InputField.CharacterValidation.Integer;
		m_port.text = m_menu.m_c.m_listenPort.ToString();
	}

	private void Listen()
	{
		int port;
		if (!Global.ValidatePort(m_port.text, out port)) return;

		m_menu.m_c.m_listenPort = port;
		m_menu.StoreConfig();

		// Allows 2 incoming connections on the given port, with NAT punchthrough off.
		NetworkConnectionError err = Network.InitializeServer(2, port, false);

		if (err != NetworkConnectionError.NoError)
			USingleton<Message>.InstanceComponent.Add(err.ToString(), 2.0f);
	}

	private void Back()
	{
		Network.Disconnect();
		m_menu.Pop();
	}

	void OnServerInitialized()
	{
		string str = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_listenedKey);
		USingleton<Message>.InstanceComponent.Add(str, 2.0f);
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		string str_connect = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_connectedKey);
		string log = string.Format("{0} {1}", player.ipAddress, str_connect);
		USingleton<Message>.InstanceComponent.Add(log, 2.0f);

		m_menu.Push(m_roomPanel);
	}
}
