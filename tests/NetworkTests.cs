/*
 * Runs two copies of the example over loopback, one hosting and one joining, and reads their
 * printed screens. One test plays a LAN room into a net versus game that ends when the client tops
 * out; the other covers a master server listing and chat. Ports come from FreePort, and PlayBoth
 * starts the host on a worker task a couple of seconds before the joiner.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Network play between two running copies of the example on 127.0.0.1.
public class NetworkTests
{
	static int FreePort()
	{
		// Binding port 0 lets the system choose a free port, which is read back and then released
		// for the copies to use.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// the second copy starts a moment after the first
	static string[] PlayBoth(string first, string second, Player client = null, params string[] args)
	{
		// The first copy runs on a pool task while the second runs on this thread; server.Result
		// waits for the first copy to exit.
		var server = Task.Run(() => new Player().Play(first, args));
		Thread.Sleep(2000);
		var output = (client ?? new Player()).Play(second, args);
		return new[] { server.Result, output };
	}

	static string Drops(int count)
	{
		var s = new StringBuilder();
		// Each drop is Space followed by a 0.3 second wait; for example, Drops(2) gives two such
		// pairs.
		for (int i = 0; i != count; ++i) s.Append("key Space;wait 0.3;");
		return s.ToString();
	}

	[Fact]
	public void LanRoomHandshakeStartsANetVersusThatEndsWithATopOut()
	{
		int port = FreePort();
		// The host first tries to listen on port 80, and the client first connects to another free
		// port where nothing listens, which must fail. Then both use the real port, and the
		// client's sixteen drops top it out.
		var o = PlayBoth(
			"click m_network;click m_lan;click m_server;type m_port 80;click m_listen;wait 0.3;show;type m_port " + port + ";click m_listen;until Listened 5;until Connected 20;until m_start \\[Start\\]$ 20;click m_start;until NETSERVER 10;until WIN 40",
			"click m_network;click m_lan;click m_client;type m_port " + FreePort() + ";click m_connect;until ConnectionFailed 5;type m_port " + port + ";click m_connect;until m_start \\[Start\\]$ 20;click m_start;until NETCLIENT 20;until GO 10;" + Drops(16) + "show");
		// The first listen attempt, on port 80, must not report Listened; only the attempt on the
		// free port does.
		Assert.DoesNotContain("message: Listened", o[0].Substring(0, o[0].IndexOf("> type m_port " + port)));
		Assert.Contains("message: Listened", o[0]);
		Assert.Contains("message: 127.0.0.1 Connected", o[0]);
		Assert.Contains("== Game NETSERVER ==", o[0]);
		Assert.Contains("message: ConnectionFailed", o[1]);
		Assert.Contains("m_horizontalSpeed: 40 (fixed)", o[1]);
		Assert.Matches(@"== Game NETCLIENT ==  LOSE", o[1]);
		Assert.Matches(@"== Game NETSERVER ==  WIN", o[0]);
		// the server saw the client's pieces lock in its second field
		Assert.Matches(@"\|\.{10}\| +\|[^|]*[IOTSZJL][^|]*\|", o[0]);
	}

	[Fact]
	public void MasterServerListsTheHostAndChatReachesBothCopies()
	{
		int ms = FreePort(), port = FreePort();
		// the client's own name and comment are kept through the room's config
		var bob = new Player();
		// The config file is written into the data folder before play, so this copy starts with
		// its own name and comment.
		Directory.CreateDirectory(bob.m_data);
		File.WriteAllText(Path.Combine(bob.m_data, "gameconfig.json"), "{\"m_name\": \"Bob\", \"m_comment\": \"hello\"}");
		var o = PlayBoth(
			"click m_network;click m_ms;type m_port " + ms + ";click m_connect;click m_host;type m_port " + port + ";type m_name Alice;type m_comment good luck;click m_listen;until Connected 20;click m_chatButton;type m_inputField hi bob;click m_sendButton;until chat: hi bob 5;until Disconnected 20",
			"click m_network;click m_ms;type m_port " + ms + ";click m_connect;until Alice 10;click Alice;until Room 10;until chat: hi bob 20;click m_back;wait 0.5;click m_back;click m_back;click m_lan;click m_client;type m_port " + FreePort() + ";click m_connect", bob);
		// The joiner saw Alice in the host list, entered her room and received the chat line.
		Assert.Contains("m_connectBarList: shown [Alice]", o[1]);
		Assert.Contains("== Room ==", o[1]);
		Assert.Contains("message: 127.0.0.1 Connected", o[0]);
		Assert.Contains("chat: hi bob", o[0]);
		Assert.Contains("chat: hi bob", o[1]);
		Assert.Contains("message: 127.0.0.1 Disconnected", o[0]);
		Assert.Contains("\"m_name\": \"Bob\"", bob.Config);
		Assert.Contains("\"m_comment\": \"hello\"", bob.Config);
	}
}
