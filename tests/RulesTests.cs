/*
 * Checks the rule code directly on Situation objects and packages. It covers attack types and
 * values for line clears, back-to-back, combos, all clears and T-spins; byte round trips of each
 * package kind; the piece and hole generators; and how junk rows rise. Lock runs the same three
 * steps a locking piece goes through: paste it, read its Attack, clear lines.
 */
using System;
using System.Collections.Generic;
using Common;
using TetrisModel;
using TetrisModel.Net;
using Xunit;

// The rules the game rests on: attack figures, packages, generators.
public class RulesTests
{
	/// <summary>
	/// Same helper as in ModelTests: column x sits at bit x + 2 of the bit row, and the holes stay
	/// empty in both boards.
	/// </summary>
	static void Fill(Situation s, int y, params int[] holes)
	{
		for (int x = 0; x != 10; ++x)
		{
			if (Array.IndexOf(holes, x) >= 0) continue;
			s.m_boardBit.m_bits[y] |= 1u << (x + 2);
			s.m_boardMino.m_minos[y, x] = Mino.Junk;
		}
	}

	// Lock a piece as Paste and Clear do
	static Attacker Lock(Situation s, Mino mino, Orient o, int x, int y, bool rotated = false, bool kicked = false)
	{
		// Setting the piece and its last-move flags directly places it without having to move it
		// there.
		s.m_tetris = new Tetris(mino, o) { m_pos = new Vec2(x, y) };
		s.m_rotatedLastMove = rotated;
		s.m_wallKickedLastMove = kicked;
		s.Paste(BoardType.BIT | BoardType.MINO);
		// Attack is read after Paste and before Clear, so the filled rows are still on the board
		// when the lock is scored.
		var a = s.Attack();
		s.Clear(BoardType.BIT | BoardType.MINO);
		return a;
	}

	[Fact]
	public void TetrisBackToBackComboAndAllClear()
	{
		var s = new Situation(new Mino[7]);
		// Row 8 survives the clears, so the first Tetris is not an all clear. Rows 0 to 3 are open
		// only in column 0.
		Fill(s, 8, 0, 1, 2, 3);
		for (int y = 0; y != 4; ++y) Fill(s, y, 0);
		var a = Lock(s, Mino.I, Orient.W, -2, 0);
		Assert.Equal(AttackType.Tetris, a.m_attackType);
		Assert.Equal(4, a.m_attack);
		Assert.False(a.m_allClear);

		// The old row 8 has dropped to row 4. Refilling rows 0 to 3 sets up a second Tetris,
		// back-to-back, with combo 2.
		for (int y = 0; y != 4; ++y) Fill(s, y, 0);
		a = Lock(s, Mino.I, Orient.W, -2, 0);
		Assert.Equal(AttackType.B2BTetris, a.m_attackType);
		Assert.Equal(2, a.m_combo);
		Assert.Equal(5 + 1, a.m_attack);

		// a single breaks back-to-back, the combo goes on; the last line leaves the board clear
		a = Lock(s, Mino.I, Orient.N, 0, -2);
		Assert.Equal(AttackType.Single, a.m_attackType);
		Assert.Equal(0, a.m_b2b);
		Assert.Equal(3, a.m_combo);
		Assert.True(a.m_allClear);
		Assert.Equal(0 + 6 + 1, a.m_attack);

		// The O clears nothing, so the combo resets to 0 and no attack is sent.
		a = Lock(s, Mino.O, Orient.N, -1, -1);
		Assert.Equal(0, a.m_combo);
		Assert.Equal(0, a.m_attack);
	}

	[Fact]
	public void TSpinKindsNeedARotationAndThreeCorners()
	{
		// T pointing down into a slot: corners (x, 0), (x+2, 0) and (x, 2) filled
		Func<bool, bool, bool, Attacker> tspin = (rotated, kicked, dbl) =>
		{
			var s = new Situation(new Mino[7]);
			// Row 0 is open at column 4 and row 2 at columns 4 to 9. Row 1 is open at 3 to 5, plus
			// column 9 when dbl is false, so that only row 0 can clear.
			Fill(s, 0, 4);
			if (dbl) Fill(s, 1, 3, 4, 5); else Fill(s, 1, 3, 4, 5, 9);
			Fill(s, 2, 4, 5, 6, 7, 8, 9);
			return Lock(s, Mino.T, Orient.S, 3, 0, rotated, kicked);
		};
		// Rotated in without a kick, clearing two lines, is a T-spin double worth 4.
		var a = tspin(true, false, true);
		Assert.Equal(AttackType.TSpinDouble, a.m_attackType);
		Assert.Equal(4, a.m_attack);
		Assert.Equal(AttackType.TSpinSingle, tspin(true, false, false).m_attackType);
		// The same slot reached with a kick counts only as a mini T-spin single.
		Assert.Equal(AttackType.MiniTSpinSingle, tspin(true, true, false).m_attackType);
		// Without a rotation as the last move, the two lines are a plain double.
		Assert.Equal(AttackType.Double, tspin(false, false, true).m_attackType);

		// T standing in a three-high slot with its nub to the left, turned in last: triple
		var s3 = new Situation(new Mino[7]);
		Fill(s3, 0, 4);
		Fill(s3, 1, 3, 4);
		Fill(s3, 2, 4);
		Fill(s3, 3, 0, 1, 2, 3, 4);
		// The rotated T fills the open cells of rows 0 to 2, clearing three lines for a triple
		// worth 6.
		a = Lock(s3, Mino.T, Orient.E, 3, 0, true);
		Assert.Equal(AttackType.TSpinTriple, a.m_attackType);
		Assert.Equal(6, a.m_attack);
	}

	static T RoundTrip<T>(T p) where T : Pkg
	{
		// Serializes the package and parses it back, checking it returns as the same type with the
		// same id.
		var back = Pkg.FromBytes(Pkg.ToBytes(p));
		Assert.IsType<T>(back);
		Assert.Equal(p.m_id, back.m_id);
		return (T)back;
	}

	[Fact]
	public void PackagesRoundTrip()
	{
		// a package's bytes are what it wrote: its id and one int
		Assert.Equal(5, Pkg.ToBytes(new PkgJunk(3)).Length);
		var tuning = new Tuning { m_readyDelay = 1.5, m_preview = 5, m_startDelay = 0.1, m_instant = true, m_dasDelay = 0.3, m_lockDelay = 0.7, m_clearDelay = 0.2,
			m_minoGenType = MinoGenType.History4, m_holeGenMethod = HoleGenMethod.GenPerLine, m_holeGenType = HoleGenType.DiffEvery2, m_sync = 3 };
		tuning.m_inputSpeed = new DVec2(30, 20);
		tuning.m_dropSpeed = new DVec2(0, 2);
		var t = RoundTrip(new PkgTuning(tuning)).m_tuning;
		// The values are boxed into object arrays and compared in the listed order, so type counts
		// as well as value; for example, the speeds must come back as 30.0, a double.
		Assert.Equal(new object[] { 1.5, 5, 30.0, 20.0, 0.0, 2.0, true, 0.3, 0.7, 0.2, MinoGenType.History4, HoleGenMethod.GenPerLine, HoleGenType.DiffEvery2, 3 },
			new object[] { t.m_readyDelay, t.m_preview, t.m_inputSpeed.m_x, t.m_inputSpeed.m_y, t.m_dropSpeed.m_x, t.m_dropSpeed.m_y, t.m_instant, t.m_dasDelay, t.m_lockDelay, t.m_clearDelay, t.m_minoGenType, t.m_holeGenMethod, t.m_holeGenType, t.m_sync });

		var nc = RoundTrip(new PkgNetConfig(new NetConfig { m_tetrisDelay = 0.25, m_minoBufCapacity = 50, m_minoReqLine = 10, m_holeBufCapacity = 60, m_holeReqLine = 15 })).m_netConfig;
		Assert.Equal(new object[] { 0.25, 50, 10, 60, 15 }, new object[] { nc.m_tetrisDelay, nc.m_minoBufCapacity, nc.m_minoReqLine, nc.m_holeBufCapacity, nc.m_holeReqLine });

		var tetris = new Tetris(Mino.T, Orient.W) { m_pos = new Vec2(-1, 17) };
		var pt = RoundTrip(new PkgTetris(12.5, tetris));
		Assert.Equal(12.5, pt.m_playtime);
		Assert.True(tetris == pt.m_tetris);
		var pl = RoundTrip(new PkgLock(3.25, tetris, true, true, false));
		Assert.True(tetris == pl.m_tetris);
		Assert.Equal(new[] { true, true, false }, new[] { pl.m_harddrop, pl.m_rotatedLastMove, pl.m_wallkickedLastMove });
		Assert.Equal(3.25, pl.m_playtime);

		Assert.Equal(new[] { Mino.S, Mino.L, Mino.I }, RoundTrip(new PkgMinoResp(new[] { Mino.S, Mino.L, Mino.I })).m_minos);
		Assert.Equal(new byte[] { 9, 0, 4 }, RoundTrip(new PkgHoleResp(new byte[] { 9, 0, 4 })).m_holes);
		Assert.Equal(17, RoundTrip(new PkgMinoReq(17)).m_count);
		Assert.Equal(23, RoundTrip(new PkgHoleReq(23)).m_count);
		Assert.Equal(4, RoundTrip(new PkgJunk(4)).m_junk);
		Assert.Equal(6, RoundTrip(new PkgClear(6)).m_junk);
		Assert.Equal(Pkg.ID.Ready, RoundTrip(new Pkg(Pkg.ID.Ready)).m_id);
	}

	[Fact]
	public void GeneratorsKeepTheirRules()
	{
		// A fixed seed keeps the generator draws repeatable.
		Singleton<Random>.Instance = new Random(11);
		var bag = MinoGenMgr.Create(MinoGenType.Bag7);
		for (int round = 0; round != 3; ++round)
		{
			var seen = new HashSet<Mino>();
			// Every seven Bag7 draws hold seven distinct pieces and never None.
			for (int i = 0; i != 7; ++i) seen.Add(bag());
			Assert.Equal(7, seen.Count);
			Assert.DoesNotContain(Mino.None, seen);
		}

		var history = MinoGenMgr.Create(MinoGenType.History4);
		// The test starts its record of the last four draws as S, Z, S, Z. Each draw must differ
		// from all four and then slides into the window.
		var last = new List<Mino> { Mino.S, Mino.Z, Mino.S, Mino.Z };
		for (int i = 0; i != 50; ++i)
		{
			var m = history();
			Assert.DoesNotContain(m, last);
			last.RemoveAt(0);
			last.Add(m);
		}

		var stable = MinoGenMgr.Create(MinoGenType.StableI);
		Assert.Equal(new[] { Mino.I, Mino.I }, new[] { stable(), stable() });

		// RandEvery2 repeats each hole for two draws, and DiffEvery1 never repeats the previous
		// hole; both stay within 0 to 9.
		var every2 = HoleGenMgr.Create(HoleGenType.RandEvery2);
		var diff = HoleGenMgr.Create(HoleGenType.DiffEvery1);
		byte prev = diff();
		for (int i = 0; i != 30; ++i)
		{
			byte a = every2(), b = every2();
			Assert.Equal(a, b);
			Assert.InRange(a, 0, 9);
			byte d = diff();
			Assert.NotEqual(prev, d);
			Assert.InRange(d, 0, 9);
			prev = d;
		}
	}

	[Fact]
	public void JunkRisesWithOneHolePerAttackOrPerLine()
	{
		var s = new Situation(new Mino[7]);
		// Row 0 is full except for column 2.
		Fill(s, 0, 2);
		var holes = new Queue<byte>(new byte[] { 5, 7 });
		// Two lines rise with one hole each. The first hole drawn, 5, goes to row 1, the second,
		// 7, to row 0, and the old row moves up to row 2.
		s.Junk(2, HoleGenMethod.GenPerLine, () => holes.Dequeue());
		Assert.Equal(Mino.None, s.m_boardMino.m_minos[1, 5]);
		Assert.Equal(Mino.None, s.m_boardMino.m_minos[0, 7]);
		Assert.Equal(Mino.None, s.m_boardMino.m_minos[2, 2]);
		Assert.True(s.m_boardBit.Empty(1, 5) && s.m_boardBit.Empty(0, 7) && s.m_boardBit.Empty(2, 2));
		Assert.False(s.m_boardBit.Empty(0, 5));
		// With GenPerAttack one hole serves all three lines, so column 1 is open in rows 0 to 2
		// and the old row is now at row 5.
		s.Junk(3, HoleGenMethod.GenPerAttack, () => 1);
		for (int y = 0; y != 3; ++y) Assert.True(s.m_boardBit.Empty(y, 1) && s.m_boardMino.m_minos[y, 1] == Mino.None);
		Assert.Equal(Mino.None, s.m_boardMino.m_minos[3 + 2, 2]);
	}
}
