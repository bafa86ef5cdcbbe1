using UnityEngine;

public enum Mode {
	SOLO,
	LINE,
	DIG,
	VERSUSROBOT,
	NETCLIENT,
	NETSERVER,
}

// Infos shows bar i for bit i+1
public enum Info {
	/// <summary>
	/// Later values count on from 1: Sync is 2 and APP is 10.
	/// </summary>
	Win = 1,
	Sync,
	Piece,
	Line,
	Attack,
	PPM,
	LPM,
	APM,
	APL,
	APP,
}

// indexes the zone sprites
public enum InputType {
	Left,
	Right,
	SoftDrop,
	HardDrop,
	AntiClockWise,
	ClockWise,
	Around,
	Hold,
}

// keys offered by the Keyboard panel, each equal to its KeyCode
public enum UKeyboardCode {
	Backspace = (int)KeyCode.Backspace,
	Tab = (int)KeyCode.Tab,
	Return = (int)KeyCode.Return,
	Escape = (int)KeyCode.Escape,
	Space = (int)KeyCode.Space,
	/// <summary>
	/// Digits and letters take consecutive values after the first, so they follow KeyCode only
	/// while it numbers them the same way.
	/// </summary>
	Alpha0 = (int)KeyCode.Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = (int)KeyCode.A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = (int)KeyCode.UpArrow, DownArrow, RightArrow, LeftArrow,
	RightShift = (int)KeyCode.RightShift, LeftShift, RightControl, LeftControl,
}

// indexes BgmMgr.m_bgms
public enum BgmType {
	/// <summary>
	/// The order must match m_bgms.
	/// </summary>
	Menu,
	Game,
}
