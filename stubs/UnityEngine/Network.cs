// Stand-in for Unity's legacy networking (Network, NetworkView RPCs, MasterServer), written from src/'s callers.
// Plain TCP, one connection a peer; what arrives waits in a queue that the frame loop empties on the game's thread
// while Network.isMessageQueueRunning. The master server is not rebuilt: hosts register as files in a folder
// named by MasterServer.ipAddress and port, so copies on one machine find each other.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public enum NetworkConnectionError
	{
		NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18,
		CreateSocketOrThreadFailure = -2, IncorrectParameters = -3,
	}

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	public struct NetworkPlayer
	{
		public string ipAddress;
		public int port;
	}

	public class HostData
	{
		public string gameType;
		public string gameName;
		public string comment;
		public string[] ip;
		public int port;
	}

	public class NetworkView : Behaviour
	{
		/// <summary>The view's place in the scene: the same on both copies.</summary>
		internal string Path()
		{
			var path = gameObject.name;
			for (var t = transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			return path;
		}

		/// <summary>
		/// Buffered modes act like their plain forms here and nothing is kept for peers that join
		/// later, unlike Unity, which replays buffered calls to them.
		/// </summary>
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer)) Invoke(name, args);
			if (mode == RPCMode.Server && Network.isServer) return;
			Network.Send(Path(), name, args);
		}

		internal void Invoke(string name, object[] args)
		{
			foreach (var c in gameObject.GetComponents<MonoBehaviour>())
			{
				// Any method of that name is called, with or without the [RPC] attribute, unlike
				// Unity, which calls only methods marked [RPC].
				var m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null) continue;
				try { m.Invoke(c, args.Length == 0 ? null : args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return;
			}
			Debug.Log("RPC " + name + " has no receiver on " + Path());
		}
	}

	public static class Network
	{
		class Peer
		{
			public TcpClient m_client;
			public BinaryWriter m_writer;
			public NetworkPlayer m_player;
		}

		static ConcurrentQueue<Action> s_inbox = new ConcurrentQueue<Action>();
		static List<Peer> s_peers = new List<Peer>();
		internal static TcpListener s_listener;
		static NetworkPeerType s_peerType;
		static int s_session;

		public static bool isMessageQueueRunning = true;
		public static NetworkPeerType peerType { get { return s_peerType; } }
		public static bool isServer { get { return s_peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return s_peerType == NetworkPeerType.Client; } }
		/// <summary>
		/// A fixed loopback address with port 0, unlike Unity, which reports this machine's own
		/// player.
		/// </summary>
		public static NetworkPlayer player { get { return new NetworkPlayer { ipAddress = "127.0.0.1" }; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (s_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			// useNat is ignored and only the loopback interface listens, unlike Unity, which
			// accepts players from other machines.
			var listener = new TcpListener(IPAddress.Loopback, listenPort);
			try { listener.Start(); }
			catch (SocketException) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
			s_listener = listener;
			s_peerType = NetworkPeerType.Server;
			int session = s_session;
			s_inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						var client = listener.AcceptTcpClient();
						lock (s_peers)
						{
							if (s_peers.Count >= connections) { client.Close(); continue; }
						}
						var ep = (IPEndPoint)client.Client.RemoteEndPoint;
						Start(client, new NetworkPlayer { ipAddress = ep.Address.ToString(), port = ep.Port }, session);
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int port)
		{
			if (s_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			s_peerType = NetworkPeerType.Connecting;
			int session = s_session;
			new Thread(() =>
			{
				var client = new TcpClient();
				try { client.Connect(ip, port); }
				catch (Exception)
				{
					s_inbox.Enqueue(() =>
					{
						if (session != s_session) return;
						s_peerType = NetworkPeerType.Disconnected;
						Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
					});
					return;
				}
				Start(client, new NetworkPlayer { ipAddress = ip, port = port }, session);
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData host)
		{
			return Connect(host.ip[0], host.port);
		}

		public static void Disconnect()
		{
			if (s_peerType == NetworkPeerType.Disconnected) return;
			++s_session;
			if (s_listener != null) s_listener.Stop();
			s_listener = null;
			lock (s_peers)
			{
				foreach (var p in s_peers) p.m_client.Close();
				s_peers.Clear();
			}
			MasterServer.UnregisterHost();
			s_peerType = NetworkPeerType.Disconnected;
			s_inbox.Enqueue(() => Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		// a connection: frames of the view's path, the method's name and its arguments (strings and byte arrays)
		static void Start(TcpClient client, NetworkPlayer player, int session)
		{
			var peer = new Peer { m_client = client, m_writer = new BinaryWriter(client.GetStream()), m_player = player };
			s_inbox.Enqueue(() =>
			{
				if (session != s_session) { client.Close(); return; }
				lock (s_peers) s_peers.Add(peer);
				if (s_peerType == NetworkPeerType.Server) Engine.Broadcast("OnPlayerConnected", player);
				else { s_peerType = NetworkPeerType.Client; Engine.Broadcast("OnConnectedToServer"); }
			});
			new Thread(() =>
			{
				var r = new BinaryReader(client.GetStream());
				try
				{
					while (true)
					{
						var path = r.ReadString();
						var name = r.ReadString();
						var args = new object[r.ReadInt32()];
						for (int i = 0; i != args.Length; ++i) args[i] = r.ReadBoolean() ? (object)r.ReadBytes(r.ReadInt32()) : r.ReadString();
						s_inbox.Enqueue(() => Deliver(path, name, args));
					}
				}
				catch (Exception) { }
				s_inbox.Enqueue(() =>
				{
					if (session != s_session) return;
					lock (s_peers) s_peers.Remove(peer);
					if (s_peerType == NetworkPeerType.Server) Engine.Broadcast("OnPlayerDisconnected", player);
					else { s_peerType = NetworkPeerType.Disconnected; Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection); }
				});
			}) { IsBackground = true }.Start();
		}

		internal static void Send(string path, string name, object[] args)
		{
			lock (s_peers)
			{
				foreach (var p in s_peers)
				{
					try
					{
						p.m_writer.Write(path);
						p.m_writer.Write(name);
						p.m_writer.Write(args.Length);
						foreach (var a in args)
						{
							// Only byte arrays and strings are carried; any other argument fails
							// the string cast and is logged as a failed send, unlike Unity, whose
							// RPCs also carry numbers and vectors.
							var bytes = a as byte[];
							p.m_writer.Write(bytes != null);
							if (bytes != null) { p.m_writer.Write(bytes.Length); p.m_writer.Write(bytes); }
							else p.m_writer.Write((string)a);
						}
						p.m_writer.Flush();
					}
					catch (Exception e) { Debug.Log("send failed: " + e.Message); }
				}
			}
		}

		static void Deliver(string path, string name, object[] args)
		{
			foreach (var b in Engine.Running())
			{
				var view = b as NetworkView;
				if (view != null && view.Path() == path) { view.Invoke(name, args); return; }
			}
			Debug.Log("RPC " + name + " for " + path + ": no such view here");
		}

		/// <summary>Runs what arrived, on the game's thread, while the queue runs.</summary>
		internal static void Poll()
		{
			Action a;
			while (isMessageQueueRunning && s_inbox.TryDequeue(out a)) a();
		}
	}

	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;
		static string s_registered;
		static List<HostData> s_hosts = new List<HostData>();

		static string Folder()
		{
			var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TetrisPure-MasterServer", ipAddress + "_" + port);
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void RegisterHost(string gameType, string gameName, string comment)
		{
			if (!Network.isServer) return;
			UnregisterHost();
			s_registered = System.IO.Path.Combine(Folder(), Guid.NewGuid().ToString("N"));
			var port = ((IPEndPoint)Network.s_listener.LocalEndpoint).Port;
			File.WriteAllLines(s_registered, new[] { gameType, gameName, comment, Network.player.ipAddress, port.ToString() });
		}

		public static void UnregisterHost()
		{
			if (s_registered != null) File.Delete(s_registered);
			s_registered = null;
		}

		/// <summary>
		/// The list fills at once, with no OnMasterServerEvent broadcast, unlike Unity, which
		/// answers later through that message.
		/// </summary>
		public static void RequestHostList(string gameType)
		{
			foreach (var file in Directory.GetFiles(Folder()))
			{
				var lines = File.ReadAllLines(file);
				if (lines.Length == 5 && lines[0] == gameType)
				{
					s_hosts.Add(new HostData { gameType = lines[0], gameName = lines[1], comment = lines[2], ip = new[] { lines[3] }, port = int.Parse(lines[4]) });
				}
			}
		}

		public static HostData[] PollHostList() { return s_hosts.ToArray(); }
		public static void ClearHostList() { s_hosts.Clear(); }
	}
}
