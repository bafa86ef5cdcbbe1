using System;

using TetrisModel.AI;
using TetrisModel.Net;

namespace TetrisModel
{
	public class Model
	{
		// Tuning
		public Tuning m_tuning;
		// AI
		public AI.Robot m_robot;
		// Net
		public Net.Net m_net;
		// Mino generation strategy
		public Func<Mino> m_minoGen;
		// Hole generation strategy
		public Func<byte> m_holeGen;
		// Backup synchronizable state
		public bool m_syncable;
		
		// Input
		public Input m_input;
		// Output
		public Output m_output;
		// Situation
		public Situation m_situation;
		
		// Number of win game
		public int m_win;
		// Number of fixed block
		public int m_piece;
		// Number of cleared line
		public int m_line;
		// Number of attack
		public int m_attack;
		// Number of junk received
		public int m_junk;
		// Total play time in second
		public double m_playTime;
		// Waiter
		public int m_sync;
		
		public Model()
		{
			// Input must exist before Reset runs, because Reset calls m_input.Reset without a null
			// check.
			m_input = new Input ();
			m_output = new Output ();
			Reset ();
		}
		
		/// <summary>
		/// Clears per-game counters; m_win is left untouched, so wins accumulate across games.
		/// Robot and net are optional and are reset only when set.
		/// </summary>
		public void Reset ()
		{
			// AI
			if (m_robot != null)
				m_robot.Reset ();
			
			// Net
			if (m_net != null)
				m_net.Reset ();
			
			m_input.Reset ();
			m_situation = null;
			m_piece = 0;
			m_line = 0;
			m_attack = 0;
			m_junk = 0;
			m_playTime = 0;
			m_sync = 0;
		}
	}
}
