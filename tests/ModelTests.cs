/*
 * Drives the game model frame by frame through its input, its output events and its Update loop,
 * and checks solo play, the Line and Dig rules, the robot searches, versus play and network play.
 * Config and Joined reseed the shared Random singleton so that piece and hole draws repeat between
 * runs, and the assembly turns off parallel test runs. Board rows are set up with Fill, usually
 * from an m_onReady handler so that they are in place when play begins. Joined links a server game
 * and a client game through queues of serialized packages and advances both in lockstep.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TetrisModel;
using TetrisModel.Game;
using TetrisModel.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game model driven as the Game component drives it: Input, then Update once a frame.
public class ModelTests
{
	/// <summary>
	/// One frame at 60 frames per second; every Update in these tests advances by this step.
	/// </summary>
	const float Dt = 1f / 60;

	static GameConfig Config(MinoGenType gen = MinoGenType.StableI)
	{
		Common.Singleton<Random>.Instance = new Random(7);
		var gc = new GameConfig();
		gc.m_tuning.m_minoGenType = gen;
		return gc;
	}

	/// <summary>
	/// Advances seconds * 60 frames; for example, 2.5 seconds gives 150 updates.
	/// </summary>
	static void Run(Game g, float seconds)
	{
		for (int i = 0; i < seconds * 60; ++i) g.Update(Dt);
	}

	/// <summary>
	/// Fills row y with junk in both boards, skipping the hole columns. In the bit board, column x
	/// is bit x + 2, so column 0 sets bit 2.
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

	[Fact]
	public void SoloMovesRotatesWithKickHoldsDropsAndClears()
	{
		var game = new Solo(Config());
		var m = game.m_modelMain;
		var behaves = new List<BehaveType>();
		m.m_output.m_onBehave += behaves.Add;
		m.m_output.m_onReady += () => Fill(m.m_situation, 0, 3, 4, 5, 6);
		Run(game, 2.5f);
		var t = m.m_situation.m_tetris;
		Assert.Equal(Mino.I, t.m_mino);
		Assert.Equal(3, t.m_pos.m_x);

		// A press and release followed by one Update moves the piece one column, here from x 3 to
		// 2.
		m.m_input.LeftDown(); m.m_input.LeftUp();
		game.Update(Dt);
		Assert.Equal(2, m.m_situation.m_tetris.m_pos.m_x);

		m.m_input.ClockWiseDown();
		game.Update(Dt);
		Assert.Equal(Orient.W, m.m_situation.m_tetris.m_orient);
		// Five taps push the upright piece against the left wall, at x -2.
		for (int i = 0; i != 5; ++i) { m.m_input.LeftDown(); m.m_input.LeftUp(); game.Update(Dt); }
		Assert.Equal(-2, m.m_situation.m_tetris.m_pos.m_x);
		// Turning at the wall needs a kick: the piece lands in S with x moved from -2 to 0.
		m.m_input.ClockWiseDown();
		game.Update(Dt);
		Assert.Equal(Orient.S, m.m_situation.m_tetris.m_orient);
		Assert.Equal(0, m.m_situation.m_tetris.m_pos.m_x);

		// The first hold takes the current piece and the frames that follow bring in the next one.
		// Holding again before a lock is refused with HoldFail.
		m.m_input.HoldDown();
		Run(game, 0.3f);
		Assert.NotNull(m.m_situation.m_hold);
		Assert.False(m.m_situation.m_canHold);
		m.m_input.HoldDown();
		game.Update(Dt);
		Assert.Contains(BehaveType.HoldFail, behaves);

		m.m_input.HardDropDown();
		Run(game, 1);
		Assert.Equal(1, m.m_line);
		Assert.Equal(2, m.m_piece);
		Assert.True(m.m_situation.m_boardMino.Empty(0));
		Assert.Equal(Mino.None, m.m_situation.m_boardMino.m_minos[0, 0]);

		// a piece that the board overlaps stays where it is
		var pos = m.m_situation.m_tetris.m_pos;
		// Fills the rows from two below to two above the piece, stopping before row 20, so the
		// board overlaps the piece.
		for (int y = pos.m_y - 2; y <= pos.m_y + 2 && y < 20; ++y) Fill(m.m_situation, y);
		m.m_input.LeftDown(); m.m_input.LeftUp();
		game.Update(Dt);
		Assert.True(pos == m.m_situation.m_tetris.m_pos);
	}

	[Fact]
	public void LineWinsAtItsLineCount()
	{
		var gc = Config();
		// One line is enough to win this Line game.
		gc.m_lineConfig = 1;
		var game = new Line(gc);
		var m = game.m_modelMain;
		bool won = false;
		m.m_output.m_onWin += () => won = true;
		m.m_output.m_onReady += () => Fill(m.m_situation, 0, 3, 4, 5, 6);
		Run(game, 2.5f);
		m.m_input.HardDropDown();
		// Half a second after the drop is not yet enough for the win to arrive; another second is.
		Run(game, 0.5f);
		Assert.False(won);
		Run(game, 1);
		Assert.True(won);
		Assert.Equal(1, m.m_win);
	}

	[Fact]
	public void DigRaisesJunkAfterAPieceWithoutClear()
	{
		var gc = Config();
		// A high attack rate queues at least two junk lines on input before the first drop.
		gc.m_digConfig.m_apm = 600;
		var game = new Dig(gc);
		var m = game.m_modelMain;
		Run(game, 2.5f);
		Assert.True(m.m_input.m_junk >= 2);
		m.m_input.HardDropDown();
		Run(game, 0.2f);
		// With no line cleared, the queued junk rises, and row 0 then holds nine junk cells and
		// one hole.
		Assert.True(m.m_junk >= 2);
		int junk = 0;
		for (int x = 0; x != 10; ++x) if (m.m_situation.m_boardMino.m_minos[0, x] == Mino.Junk) ++junk;
		Assert.Equal(9, junk);
	}

	[Fact]
	public void RobotPlaysAndClearsLines()
	{
		var gc = Config(MinoGenType.Bag7);
		gc.m_robotPlayer = true;
		// The Fast evaluator is used, and both the search and the future search are set to run
		// without async.
		gc.m_robotConfigMain.m_evaluatorType = TetrisModel.AI.EvaluatorType.Fast;
		gc.m_robotConfigMain.m_executeDelay = 0.02;
		gc.m_robotConfigMain.m_searchAsync = false;
		gc.m_robotConfigMain.m_searchFutureAsync = false;
		var game = new Solo(gc);
		var m = game.m_modelMain;
		// Runs at most 120 seconds of frames and stops as soon as two lines are cleared.
		for (int i = 0; i != 60 * 120 && m.m_line < 2; ++i) game.Update(Dt);
		Assert.True(m.m_line >= 2);
		Assert.True(m.m_piece >= 5);
	}

	[Fact]
	public void RobotsSearchingAsynchronouslyKeepPlaying()
	{
		var gc = Config(MinoGenType.Bag7);
		gc.m_robotPlayer = true;
		gc.m_robotConfigMain.m_executeDelay = 0.05;
		gc.m_robotConfigSecondary.m_executeDelay = 0.05;
		var game = new VersusAI(gc);
		for (int i = 0; i != 60 * 10; ++i)
		{
			game.Update(Dt);
			// Both robots keep their asynchronous searches here, so each frame also sleeps for
			// about a frame of wall time, letting the searches finish between updates.
			Thread.Sleep(16);
		}
		Assert.True(game.m_modelMain.m_piece > 3);
		Assert.True(game.m_modelSecondary.m_piece > 3);
	}

	// the Deep robot's first level searches its children in the pool, as Brain.SearchTask runs it
	static TetrisModel.AI.Strategy SearchAsync(Situation s)
	{
		TetrisModel.AI.Strategy found = null;
		var done = new ManualResetEventSlim();
		// The callback records the strategy and signals the event; Run starts the bound task.
		Common.TT.Bind(new TetrisModel.AI.Searcher(TetrisModel.AI.EvaluatorType.Deep).SearchAsync(s, 0), (TetrisModel.AI.Strategy st) => { found = st; done.Set(); }).Run();
		// Waits at most 60 seconds, so a callback that never comes fails the test instead of
		// hanging it.
		Assert.True(done.Wait(60000));
		return found;
	}

	[Fact]
	public void DeepRobotChoosesAsynchronouslyWhatItChoosesSynchronously()
	{
		var s = new Situation(new[] { Mino.T, Mino.S, Mino.Z, Mino.I, Mino.O, Mino.L, Mino.J, Mino.T });
		// Rows 0 to 2 each get two holes at y*3 and y*3+1: columns 0 and 1, then 3 and 4, then 6
		// and 7.
		for (int y = 0; y != 3; ++y) Fill(s, y, y * 3, y * 3 + 1);
		s.Next(null);
		// The clone is taken before either copy locks its table, so both searches start from the
		// same board and pieces.
		var c = s.Clone() as Situation;
		c.LockTable();
		s.LockTable();
		var sync = new TetrisModel.AI.Searcher(TetrisModel.AI.EvaluatorType.Deep).Search(c, 0);
		var async = SearchAsync(s);
		Assert.Equal(Common.LList<TetrisModel.AI.Step>.Length(sync.m_steps), Common.LList<TetrisModel.AI.Step>.Length(async.m_steps));
		// The two plans agree when they have the same length and the same locked placement for
		// their first step.
		Assert.True(sync.m_steps.Car().m_locked == async.m_steps.Car().m_locked);

		// no piece comes after the current one: no child has a move
		s = new Situation(new[] { Mino.T, Mino.None, Mino.None, Mino.None, Mino.None, Mino.None, Mino.None, Mino.None });
		s.Next(null);
		s.LockTable();
		Assert.Null(SearchAsync(s));
	}

	[Fact]
	public void VersusJunkCrossesAndTopOutLoses()
	{
		var game = new VersusAI(Config());
		var main = game.m_modelMain;
		var sec = game.m_modelSecondary;
		// Rows 0 to 3 leave column 9 open, a well for an upright I.
		main.m_output.m_onReady += () => { for (int y = 0; y != 4; ++y) Fill(main.m_situation, y, 9); };
		Run(game, 2.5f);
		main.m_input.ClockWiseDown();
		game.Update(Dt);
		for (int i = 0; i != 6; ++i) { main.m_input.RightDown(); main.m_input.RightUp(); game.Update(Dt); }
		main.m_input.HardDropDown();
		Run(game, 1);
		Assert.Equal(4, main.m_line);
		Assert.Equal(AttackType.Tetris, main.m_situation.m_attacker.m_attackType);
		// The four lines reach the other model as junk, either still pending on its input or
		// already raised.
		Assert.True(sec.m_input.m_junk + sec.m_junk >= 4);

		// Every row gets one hole, shifted by one column each row, so no line clears and the next
		// piece tops out.
		for (int y = 0; y != 20; ++y) Fill(main.m_situation, y, y % 10);
		main.m_input.HardDropDown();
		Run(game, 1.5f);
		Assert.Equal(0, main.m_win);
		Assert.Equal(1, sec.m_win);
	}

	// a server and a client game exchanging their packages' bytes, as Game.Send and Game.Recv do
	static Action Joined(out NetServer server, out NetClient client)
	{
		Common.Singleton<Random>.Instance = new Random(3);
		var toClient = new Queue<byte[]>();
		var toServer = new Queue<byte[]>();
		// Each side's outgoing packages are turned into bytes and queued for the other side, so
		// every package also passes through Pkg.ToBytes and Pkg.FromBytes.
		var s = server = new NetServer(new GameConfig(), p => toClient.Enqueue(Pkg.ToBytes(p)));
		var c = client = new NetClient(new GameConfig(), p => toServer.Enqueue(Pkg.ToBytes(p)));
		return () =>
		{
			// One call runs six frames. Each frame delivers all queued packages in both
			// directions, then updates the server, then the client.
			for (int i = 0; i != 6; ++i)
			{
				while (toClient.Count > 0) c.Recv(Pkg.FromBytes(toClient.Dequeue()));
				while (toServer.Count > 0) s.Recv(Pkg.FromBytes(toServer.Dequeue()));
				s.Update(Dt);
				c.Update(Dt);
			}
		};
	}

	[Fact]
	public void NetServerAndClientPlayTheSamePiecesThroughPackages()
	{
		NetServer server;
		NetClient client;
		var frames = Joined(out server, out client);
		for (int i = 0; i != 50; ++i) frames();
		Assert.NotNull(server.m_modelMain.m_situation.m_tetris);
		Assert.NotNull(client.m_modelMain.m_situation.m_tetris);
		// Each side's own preview is mirrored in the other side's secondary model.
		Assert.Equal(server.m_modelMain.m_situation.m_preview.ToArray(), client.m_modelSecondary.m_situation.m_preview.ToArray());
		Assert.Equal(client.m_modelMain.m_situation.m_preview.ToArray(), server.m_modelSecondary.m_situation.m_preview.ToArray());

		client.m_modelMain.m_input.HardDropDown();
		for (int i = 0; i != 20; ++i) frames();
		Assert.Equal(2, client.m_modelMain.m_piece);
		Assert.False(server.m_modelSecondary.m_situation.m_boardMino.Empty());
		// The client's lock reaches the server, whose copy of the client's board matches it cell
		// for cell.
		Assert.Equal(client.m_modelMain.m_situation.m_boardMino.m_minos, server.m_modelSecondary.m_situation.m_boardMino.m_minos);

		server.m_modelMain.m_output.m_onWin += () => { };
		// Topping out the client ends the game as a server win.
		for (int y = 0; y != 20; ++y) Fill(client.m_modelMain.m_situation, y, y % 10);
		client.m_modelMain.m_input.HardDropDown();
		for (int i = 0; i != 20; ++i) frames();
		Assert.Equal(1, server.m_modelMain.m_win);
		Assert.Equal(0, client.m_modelMain.m_win);
	}

	[Fact]
	public void NetPauseResumeAndResetAgreeOnBothSides()
	{
		NetServer server;
		NetClient client;
		var frames = Joined(out server, out client);
		for (int i = 0; i != 50; ++i) frames();
		// A pause from the server alone does not stop its clock: playTime still moves on the
		// following frames.
		server.Pause();
		frames();
		double t = server.m_modelMain.m_playTime;
		Assert.True(t > 0);
		frames();
		Assert.NotEqual(t, server.m_modelMain.m_playTime);
		// Once both sides have paused, both clocks stand still.
		client.Pause();
		frames();
		t = server.m_modelMain.m_playTime;
		double u = client.m_modelMain.m_playTime;
		for (int i = 0; i != 5; ++i) frames();
		Assert.Equal(t, server.m_modelMain.m_playTime);
		Assert.Equal(u, client.m_modelMain.m_playTime);

		// Resuming on both sides starts the clocks again.
		client.Resume();
		server.Resume();
		for (int i = 0; i != 3; ++i) frames();
		Assert.NotEqual(t, server.m_modelMain.m_playTime);
		Assert.NotEqual(u, client.m_modelMain.m_playTime);

		client.m_modelMain.m_input.HardDropDown();
		for (int i = 0; i != 10; ++i) frames();
		Assert.Equal(2, client.m_modelMain.m_piece);
		// A reset from the client alone changes nothing. Only after the server also resets do both
		// restart at piece 1, with matching previews.
		client.Reset();
		frames();
		Assert.Equal(2, client.m_modelMain.m_piece);
		server.Reset();
		for (int i = 0; i != 50; ++i) frames();
		Assert.Equal(1, client.m_modelMain.m_piece);
		Assert.Equal(1, server.m_modelMain.m_piece);
		Assert.Equal(server.m_modelMain.m_situation.m_preview.ToArray(), client.m_modelSecondary.m_situation.m_preview.ToArray());
	}
}
