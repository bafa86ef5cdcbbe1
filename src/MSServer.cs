/*
 * Hosts a game listed on the master server. Start fills the port, name and comment from the
 * config. Listen validates the port, starts a server that accepts one connection and registers it
 * under this game type with the typed name and comment. A joining player pushes the room panel.
 * Back disconnects and unregisters before popping.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

class MSServer : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_roomPanel;

	public InputField m_port;
	public InputField m_name;
	public InputField m_comment;

	public Button m_listen;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_listen.onClick.AddListener(Listen);
		m_back.onClick.AddListener(delegate()
		{
			Network.Disconnect();
			MasterServer.UnregisterHost();
			m_menu.Pop();
		});
		
		Config config = m_menu.m_c;
		m_port.characterValidation = InputField.CharacterValidation.Integer;
		m_port.text = config.m_listenPort.ToString();

		m_name.text = config.m_name;
		m_comment.text = config.m_comment;
	}

	private void Listen()
	{
		int port;
		if (!Global.ValidatePort(m_port.text, out port)) return;

		Config config = m_menu.m_c;
		config.m_listenPort = port;
		
		// One incoming connection on the validated port, with NAT punchthrough off.
		NetworkConnectionError err = Network.InitializeServer(1, config.m_listenPort, false);

		if (err != NetworkConnectionError.NoError)
		{
			USingleton<Message>.InstanceComponent.Add(err.ToString(), 2.0f);
			return;
		}

		// Registration happens only after the server started without error, so the master server
		// never lists a host that failed to start.
		MasterServer.RegisterHost(Global.g_gameType, m_name.text, m_comment.text);
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		string str_connect = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_connectedKey);
		string log = string.Format("{0} {1}", player.ipAddress, str_connect);
		USingleton<Message>.InstanceComponent.Add(log, 2.0f);

		m_menu.Push(m_roomPanel);
	}

}
