namespace TetrisModel
{
	// Order of the tables in Tetris.cs and of Display.m_minoColors
	public enum Mino : byte
	{
		None,
		I,
		O,
		T,
		S,
		Z,
		J,
		L,
		Junk
	}
	
	public enum Orient
	{
		N,
		E,
		S,
		W
	}
	
	[System.Flags]
	public enum BoardType
	{
		BIT = 1,
		MINO = 2
	}
	
	public enum BehaveType
	{
		Hold,
		HoldFail,
		Hori,
		HoriFail,
		SoftDrop,
		HardDrop,
		Rotate,
		RotateFail,
		Lock
	}
	
	public enum LockDelayType
	{
		Accumulate,
		Interrupt,
		Lock
	}
	
	public enum HoleGenMethod
	{
		GenPerAttack,
		GenPerLine
	}
	
	public enum HoleGenType
	{
		RandEvery1,
		RandEvery2,
		DiffEvery1,
		DiffEvery2
	}
	
	public enum MinoGenType
	{
		History4,
		Bag7,
		StableI
	}
	
	// Order of Attacker.g_scoreTable: each back-to-back form follows its plain form
	public enum AttackType
	{
		None,
		Single,
		Double,
		Triple,
		Tetris,
		B2BTetris,
		MiniTSpinSingle,
		B2BMiniTSpinSingle,
		TSpinSingle,
		B2BTSpinSingle,
		TSpinDouble,
		B2BTSpinDouble,
		TSpinTriple,
		B2BTSpinTriple
	}
}
