/*
 * Holds the game's settings as one shared instance reached through Singleton, with defaults set in
 * the constructor. Clone builds a fresh Config and then overwrites each of its fields with this
 * instance's values.
 */
using UnityEngine;
using Common;
using TetrisModel;
using TetrisModel.Game;

public class Config : Singleton<Config>, System.ICloneable {
	public int m_languageIndex;
	public Display m_display;
	public InputConfig m_inputConfig;
	public int m_attMask;
	public string m_msIP;
	public int m_msPort;
	public int m_listenPort;
	public string m_connectIP;
	public int m_connectPort;
	public string m_name;
	public string m_comment;
	public Mode m_mode;

	/// <summary>
	/// configs for modes
	/// </summary>
	public GameConfig m_gc;

	public Config() {
		m_languageIndex = 0;
		m_display = new Display();
		m_inputConfig = new InputConfig();
		// Sets bits 8 and 9, giving 256 | 512 = 768.
		m_attMask = 1 << 8 | 1 << 9;
		m_msIP = "127.0.0.1";
		m_msPort = 23466;
		m_listenPort = 10000;
		m_connectIP = "127.0.0.1";
		m_connectPort = 10000;
		m_name = "NewGame";
		m_comment = "GG GL HF ...";
		m_mode = Mode.SOLO;
		m_gc = new GameConfig();
	}

	public object Clone() {
		// Fields are copied one by one, so a field added to Config but not copied here keeps its
		// constructor default in the clone.
		var ret = new Config();
		ret.m_languageIndex = m_languageIndex;
		ret.m_display = m_display;
		ret.m_inputConfig = m_inputConfig;
		ret.m_attMask = m_attMask;
		ret.m_msIP = m_msIP;
		ret.m_msPort = m_msPort;
		ret.m_listenPort = m_listenPort;
		ret.m_connectIP = m_connectIP;
		ret.m_connectPort = m_connectPort;
		ret.m_name = m_name;
		ret.m_comment = m_comment;
		ret.m_mode = m_mode;
		ret.m_gc = m_gc;
		return ret;
	}
}
