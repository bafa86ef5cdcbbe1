/*
 * A networked room shared by host and joiner. When enabled on the server, it shows the server's
 * tuning read-only, switches the config to server mode and sends the tuning and net settings to
 * the other peers through the SCTuning RPC. A client receiving SCTuning switches to client mode,
 * adopts those settings and enables its start button. A client's start click sends CSReady, which
 * enables the server's start button. The server's start click sends SCGameStart to the others and
 * starts its own game. Disconnects show a message.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using TetrisModel;
using TetrisModel.Net;
using TetrisModel.Game;

class Room : MonoBehaviour
{
	public Menu m_menu;

	public ValueFloat m_entryDelay;
	public ValueFloat m_horizontalSpeed;
	public ValueFloat m_verticalSpeed;
	public ValueFloat m_dropSpeed;
	public ValueBool m_instant;
	public ValueFloat m_shiftDelay;
	public ValueFloat m_lockDelay;
	public ValueFloat m_clearDelay;

	public ValueMinoGenType m_minoGen;
	public ValueHoleGenMethod m_holeGenMethod;
	public ValueHoleGenType m_holeGen;
	public ValueInt m_sync;

	public Button m_start;
	public Button m_back;

	/// <summary>
	/// The NetworkView on this object; every RPC below is sent through it.
	/// </summary>
	private NetworkView m_view;

	void Awake()
	{
		m_view = GetComponent<NetworkView>();
		// Start stays disabled until SCTuning arrives on a client or CSReady arrives on the
		// server.
		m_start.interactable = false;

		m_start.onClick.AddListener(StartClicked);

		m_back.onClick.AddListener(delegate()
		{
			Network.Disconnect();
			m_menu.Pop();
		});
	}

	private void ShowTuning(TetrisModel.Tuning tuning)
	{
		// The seven float widgets and the sync value are made read-only; the remaining widgets
		// only receive values.
		m_entryDelay.Interactable = false;
		m_horizontalSpeed.Interactable = false;
		m_verticalSpeed.Interactable = false;
		m_dropSpeed.Interactable = false;
		m_shiftDelay.Interactable = false;
		m_lockDelay.Interactable = false;
		m_clearDelay.Interactable = false;
		m_sync.Interactable = false;

		m_entryDelay.Value = (float)tuning.m_startDelay;
		m_horizontalSpeed.Value = (float)tuning.m_inputSpeed.m_x;
		m_verticalSpeed.Value = (float)tuning.m_inputSpeed.m_y;
		m_dropSpeed.Value = (float)tuning.m_dropSpeed.m_y;
		m_instant.Value = tuning.m_instant;
		m_shiftDelay.Value = (float)tuning.m_dasDelay;
		m_lockDelay.Value = (float)tuning.m_lockDelay;
		m_clearDelay.Value = (float)tuning.m_clearDelay;

		m_minoGen.Value = tuning.m_minoGenType;
		m_holeGenMethod.Value = tuning.m_holeGenMethod;
		m_holeGen.Value = tuning.m_holeGenType;
		m_sync.Value = tuning.m_sync;
	}

	void OnEnable()
	{
		// 服务器显示tuning
		if (Network.peerType == NetworkPeerType.Server)
		{
			ShowTuning(m_menu.m_c.m_gc.m_tuning);
			StartServer();
		}
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		string str_disconnect = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_disConnectedKey);
		string log = string.Format("{0} {1}", player.ipAddress, str_disconnect);
		USingleton<Message>.InstanceComponent.Add(log, 2.0f);
			
		// Leaves the room when the other peer drops.
		m_menu.Pop();
	}

	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		string str_disconnect = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(Global.g_disConnectedKey);
		USingleton<Message>.InstanceComponent.Add(str_disconnect, 2.0f);
	}

	private void StartServer()
	{
		Config config = m_menu.m_c;
		config.m_mode = Mode.NETSERVER;
		// m_c gets server mode, and the singleton becomes a clone of it, so the game scene reads a
		// separate copy.
		Singleton<Config>.Instance = config.Clone() as Config;

		TetrisModel.Tuning tuning = config.m_gc.m_tuning;
		TetrisModel.Net.NetConfig netConfig = config.m_gc.m_netConfig;
		// Both settings are serialized with Pkg.ToBytes and sent as byte arrays to every other
		// peer.
		m_view.RPC("SCTuning", RPCMode.Others, Pkg.ToBytes(new PkgTuning(tuning)), Pkg.ToBytes(new PkgNetConfig(netConfig)));
	}

	[RPC]
	public void SCTuning(byte[] tuning, byte[] netConfig)
	{
		Config config = m_menu.m_c;
		config.m_mode = Mode.NETCLIENT;
		// Client mode is set on m_c and then cloned into the singleton; the received tuning and
		// net config below go into that clone.
		Singleton<Config>.Instance = config.Clone() as Config;

		Config config_s = Singleton<Config>.Instance;
		config_s.m_gc.m_tuning = (Pkg.FromBytes(tuning) as PkgTuning).m_tuning;
		config_s.m_gc.m_netConfig = (Pkg.FromBytes(netConfig) as PkgNetConfig).m_netConfig;

		ShowTuning(config.m_gc.m_tuning);
		
		m_start.interactable = true;
	}

	[RPC]
	public void CSReady()
	{
		m_start.interactable = true;
	}

	public void StartClicked()
	{
		// A client only signals readiness; its game starts when the server's SCGameStart arrives.
		if (Network.peerType == NetworkPeerType.Client)
		{
			m_view.RPC("CSReady", RPCMode.Server);
		}
		if (Network.peerType == NetworkPeerType.Server)
		{
			// The others are told first, then the server starts its own game.
			m_view.RPC("SCGameStart", RPCMode.Others);
			GameStart();
		}
	}

	[RPC]
	public void SCGameStart()
	{
		GameStart();
	}

	private void GameStart()
	{

		// Incoming network messages are held while this is false, across the scene load that
		// follows.
		Network.isMessageQueueRunning = false;
		m_menu.GameStart();
	}
}
