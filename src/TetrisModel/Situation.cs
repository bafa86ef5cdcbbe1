/*
 * Holds one player's game state: the preview queue, the falling piece, the hold slot, two boards,
 * and line and attack counts. Next draws a piece. LockTable must run before Ghost, and Paste must
 * come before Clear, which removes the rows that Paste reported in m_fullData. The BoardType flags
 * choose which boards each step touches.
 */
using System;
using Common;

namespace TetrisModel
{
	public class Situation : ICloneable
	{
		public Ring<Mino> m_preview;
		public BoardBit m_boardBit;
		public Tetris m_tetris;
		public Tetris m_hold;
		public bool m_canHold;
		public Attacker m_attacker;
		public int m_line;
		public int m_attack;
		public BoardMino m_boardMino;
		/// <summary>
		/// Null until LockTable() runs; Ghost reads it.
		/// </summary>
		public LockTable m_lockTable;
		public bool m_rotatedLastMove;
		public bool m_wallKickedLastMove;
		public FullData m_fullData;
		
		public Situation(Mino[] minos)
		{
			m_preview = new Ring<Mino>(minos);
			m_boardBit = new BoardBit();
			m_tetris = null;
			m_hold = null;
			m_canHold = true;
			m_attacker = new Attacker();
			m_line = 0;
			m_attack = 0;
			m_boardMino = new BoardMino();
			m_lockTable = null;
			m_rotatedLastMove = false;
			m_wallKickedLastMove = false;
			m_fullData = new FullData();
		}
		
		private Situation()
		{}
		
		/// <summary>
		/// The mino board, lock table and full-row data are not copied and stay unset, so run
		/// LockTable() on the copy before calling Ghost().
		/// </summary>
		public object Clone()
		{
			var situation = new Situation();
			situation.m_preview = new Ring<Mino>(m_preview.ToArray());
			situation.m_boardBit = m_boardBit.Clone() as BoardBit;
			if (m_tetris != null) situation.m_tetris = m_tetris.Clone() as Tetris;
			if (m_hold != null) situation.m_hold = m_hold.Clone() as Tetris;
			situation.m_canHold = m_canHold;
			situation.m_attacker = m_attacker.Clone() as Attacker;
			situation.m_line = m_line;
			situation.m_attack = m_attack;
			return situation;
		}
		
		/// <summary>
		/// Needs a current piece, because m_hold is reset right after the swap. If the hold slot
		/// was empty, Next draws a new piece. m_canHold is cleared after Next has set it, so only
		/// one hold is allowed per drawn piece.
		/// </summary>
		public bool Hold(Func<Mino> gen)
		{
			if (!m_canHold) return false;
			Tools.Swap(ref m_tetris, ref m_hold);
			m_hold.m_orient = Orient.N;
			m_hold.m_pos = new Vec2(0, 0);
			if (m_tetris == null)
			{
				Next(gen);
			}
			else
			{
				m_tetris.m_orient = Orient.N;
				m_tetris.m_pos = m_tetris.StartPos();
			}
			m_canHold = false;
			return true;
		}
		
		public void Next(Func<Mino> gen)
		{
			var mino = m_preview.Pop();
			m_tetris = new Tetris(mino, Orient.N);
			m_tetris.m_pos = m_tetris.StartPos();
			m_canHold = true;
			// One piece leaves the preview and one joins it; Mino.None is used when gen is null.
			m_preview.Push(gen != null ? gen() : Mino.None);
		}
		
		public LockTable LockTable()
		{
			m_lockTable = new LockTable();
			m_lockTable.Calculate(this);
			return m_lockTable;
		}
		
		public Tetris Ghost()
		{
			if (m_tetris == null) return null;
			var ghost = m_tetris.Clone() as Tetris;
			ghost.m_pos = m_lockTable.Lock(m_tetris);
			var range = ghost.VertRange();
			// At y = 18 with a vertical range start of 1, the lowest row is 19 and the ghost is
			// kept; at y = 19 the sum reaches 20 and null is returned.
			if (ghost.m_pos.m_y + range.m_x >= 20) return null;
			return ghost;
		}
		
		public FullData Paste(BoardType bt)
		{
			if ((bt & BoardType.BIT) != 0)
			{
				var fullData = m_boardBit.Paste(m_tetris);
				m_fullData = fullData;
			}
			// With both flags set, the mino board's FullData replaces the bit board's and is the
			// one returned.
			if ((bt & BoardType.MINO) != 0)
			{
				var fullData = m_boardMino.Paste(m_tetris);
				m_fullData = fullData;
			}
			return m_fullData;
		}
		
		public void Cut(BoardType bt)
		{
			if ((bt & BoardType.BIT) != 0)
			{
				m_boardBit.Cut(m_tetris);
			}
			if ((bt & BoardType.MINO) != 0)
			{
				m_boardMino.Cut(m_tetris);
			}
		}
		
		public Attacker Attack()
		{
			m_attacker.Calculate(this);
			return m_attacker;
		}
		
		public void Clear(BoardType bt)
		{
			if ((bt & BoardType.BIT) != 0)
			{
				m_boardBit.Clear(m_fullData);
			}
			if ((bt & BoardType.MINO) != 0)
			{
				m_boardMino.Clear(m_fullData);
			}
			// Reset so that a repeated Clear works on empty data.
			m_fullData = new FullData();
		}
		
		public void Junk(int junk, HoleGenMethod method, Func<byte> holeGen)
		{
			// Tee builds two generators from holeGen, one for each board.
			var genFuns = Tee<byte>.Create(holeGen, 2);
			m_boardBit.Junk(junk, method, genFuns[0].Gen);
			m_boardMino.Junk(junk, method, genFuns[1].Gen);
		}
	}
}
