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
	Backspace = KeyCode.Backspace,
	Tab = KeyCode.Tab,
	Return = KeyCode.Return,
	Escape = KeyCode.Escape,
	Space = KeyCode.Space,
	Alpha0 = KeyCode.Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = KeyCode.A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = KeyCode.UpArrow, DownArrow, RightArrow, LeftArrow,
	RightShift = KeyCode.RightShift, LeftShift, RightControl, LeftControl,
}

// indexes BgmMgr.m_bgms
public enum BgmType {
	Menu,
	Game,
}
