// Stand-in for Unity's legacy networking (Network, NetworkView, MasterServer), written from src/'s callers.
// This version has no transport yet: it never connects and says so through its error values.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public enum NetworkConnectionError
	{
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
		ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
		IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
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
		public void RPC(string name, RPCMode mode, params object[] args) { }
	}

	public static class Network
	{
		public static bool isMessageQueueRunning = true;
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer { ipAddress = "127.0.0.1" }; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		public static NetworkConnectionError Connect(string ip, int port) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect(HostData host) { return NetworkConnectionError.ConnectionFailed; }
		public static void Disconnect() { }
	}

	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;

		public static void RegisterHost(string gameType, string gameName, string comment) { }
		public static void UnregisterHost() { }
		public static void RequestHostList(string gameType) { }
		public static HostData[] PollHostList() { return new HostData[0]; }
		public static void ClearHostList() { }
	}
}
