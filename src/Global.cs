/*
 * Shared constants: data file names, the network game type, port bounds and message keys. It also
 * provides helpers that validate a port string and convert between model vectors, which hold
 * doubles, and Unity Color or Vector2, which hold floats.
 */
using UnityEngine;
using Common;
using TetrisModel;

public class Global : Singleton<Global> {

	public const string g_gameConfigDataPath = "gameconfig.json";
	public const string g_localizeDataPath = "localize.json";
	
	public const string g_gameType = "bravetra.TetrisPure";
	public const int g_portMin = 1024;
	public const int g_portMax = 65535;

	public const string g_connectedKey = "Connected";
	public const string g_disConnectedKey = "Disconnected";
	public const string g_listenedKey = "Listened";

	public static bool ValidatePort(string text, out int port) {
		// Parsing must succeed and the port must lie within 1024 to 65535 inclusive. For example,
		// "8080" passes, while "80" and "70000" fail. On a range failure, port still holds the
		// parsed number.
		return int.TryParse(text, out port) && g_portMin <= port && port <= g_portMax;
	}

	public static Color DVec4ToColor(DVec4 v) {
		return new Color((float)(v.m_x), (float)(v.m_y), (float)(v.m_z), (float)(v.m_w));
	}
	public static Color DVec3ToColor(DVec3 v, float alpha) {
		return new Color((float)(v.m_x), (float)(v.m_y), (float)(v.m_z), alpha);
	}
	public static DVec2 Vector2ToDVec2(Vector2 v) {
		return new DVec2(v.x, v.y);
	}
	public static Vector2 DVec2ToVector2(DVec2 v) {
		return new Vector2((float)(v.m_x), (float)(v.m_y));
	}
}
