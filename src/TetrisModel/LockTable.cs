/*
 * Precomputes, for the current piece in each of the four orients, the row it comes to rest on when
 * dropped straight down from each cell of a 10 by 20 board, and lists every resting placement.
 * Calculate fills the tables from the situation's board; Valid and Lock then answer position and
 * landing queries with a single lookup. Row 0 is the floor and rows grow upward.
 */
using System;
using System.Collections.Generic;

namespace TetrisModel
{
	public class LockTable
	{
		private const int SX = 10;
		private const int SY = 20;
		
		/// <summary>
		/// Per orient, indexed [y + vert.m_x, x + hori.m_x]; each entry is the landing row for that
		/// cell, or y + 1 when the cell itself is blocked.
		/// </summary>
		private int[][,] m_lock;
		public List<Tetris> m_allLock;
		
		public LockTable ()
		{
			m_lock = new int[4][,];
			for (int o = 0; o != 4; o++)
				m_lock [o] = new int[SY, SX];
			m_allLock = new List<Tetris> ();
		}
		
		public void Calculate (Situation s)
		{
			m_allLock.Clear ();
			
			Orient o;
			// Iterate over orients
			for (byte p = 0; p != 4; p++) {
				o = (Orient)p;
				// Calculate
				CalculateOrient (s, o);
			}
		}
		
		private void CalculateOrient (Situation s, Orient o)
		{
			Tetris t = new Tetris (s.m_tetris.m_mino, o);
			Vec2 hori = t.HoriRange ();
			Vec2 vert = t.VertRange ();

			int x, y;
			// All possible horizontal positions
			for (x = -hori.m_x; x + hori.m_y != SX; x++) {
				// All possible vertical positions
				int above = -vert.m_x - 1;
				for (y = -vert.m_x; y + vert.m_x != SY; y++) {
					// Check top
					t.m_pos = new Vec2 (x, y);
					// Scanning upward, a blocked row moves the landing point to just above it, so
					// each entry is the first row of the free run containing y; e.g. blocked only
					// at 4: rows 5, 6 and 7 all store 5, and row 5 is added as a lockable
					// placement.
					if (!s.m_boardBit.Valid (t))
						above = y;
					// Table
					m_lock [(byte)o] [y + vert.m_x, x + hori.m_x] = above + 1;
					// New lockable point
					if (y == above + 1)
						m_allLock.Add (t.Clone () as Tetris);
				}
			}
		}
		
		// For invalid clockwise/anticlockwise/kick
		public Vec2 Lock (Tetris tetris)
		{
			Orient orient = tetris.m_orient;
			Vec2 hori = tetris.HoriRange ();
			Vec2 vert = tetris.VertRange ();
			
			// Rows above the table are clamped to its top row and rows below to 0, so a piece
			// above the board still gets the landing row of its column.
			Vec2 pos = tetris.m_pos;
			
			// Clamp to top
			int toppedPos = Math.Max (0, Math.Min (pos.m_y + vert.m_x, SY - 1));
			
			// Lock table query
			return new Vec2 (pos.m_x, m_lock [(byte)orient] [toppedPos, pos.m_x + hori.m_x]);
		}
		
		public bool Valid (Tetris tetris)
		{
			Orient orient = tetris.m_orient;
			Vec2 hori = tetris.HoriRange ();
			Vec2 vert = tetris.VertRange ();
			
			// Off-board columns and rows below the floor are invalid, anything above the table's
			// top counts as valid, and otherwise the cell is free when its landing row is not
			// above the piece's row.
			Vec2 pos = tetris.m_pos;
			
			// Hori invalid
			if (pos.m_x + hori.m_x < 0)
				return false;
			else if (pos.m_x + hori.m_y >= SX)
				return false;
			
			// Vert invalid
			if (pos.m_y + vert.m_x < 0)
				return false;
			else if (pos.m_y + vert.m_x >= SY)
				return true;
			
			// Top invalid
			return m_lock [(byte)orient] [pos.m_y + vert.m_x, pos.m_x + hori.m_x] <= tetris.m_pos.m_y;
		}
	}
}
