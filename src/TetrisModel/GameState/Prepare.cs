/*
 * Readies the next piece of a turn and picks the state that follows. Update first checks the sync
 * counter, which can divert to Wait. Otherwise it takes a Next or Hold piece from the situation,
 * rebuilds the lock table, fires the prepare callback, lets any robot prepare, and hands control
 * to Proxy for a proxy-role net game or to Start otherwise.
 */
using TetrisModel.Net;

namespace TetrisModel.GameState
{
	public class Prepare : State
	{
		private Model m_model;
		private bool m_hold;
		
		public Prepare (Model model, bool hold)
		{
			m_model = model;
			m_hold = hold;
		}
		
		public override void Update ()
		{
			Sync ();
		}
		
		// Sync
		private void Sync ()
		{
			// Sync counting runs only for a non-hold prepare on a syncable model with a positive
			// tuning value; each counted piece adds one, and when m_sync reaches the tuning value
			// the turn pauses in Wait, which zeroes the counter.
			Tuning tuning = m_model.m_tuning;
			
			// Sync
			if (!m_hold && m_model.m_syncable && tuning.m_sync > 0) {
				if (m_model.m_sync == tuning.m_sync) {
					m_next = new Wait (m_model);
					return;
				}
				m_model.m_sync++;
			}
			
			Tetris ();
		}
		
		// Tetris
		private void Tetris ()
		{
			Situation situation = m_model.m_situation;
			Output output = m_model.m_output;
			
			// Next/Hold
			if (m_hold) {
				situation.Hold (m_model.m_minoGen);
			} else {
				situation.Next (m_model.m_minoGen);
				// Only Next counts as a new piece; a hold swap does not increment m_piece.
				m_model.m_piece++;
			}
			
			// Enum lockable points
			situation.LockTable ();
			
			// Fire
			Common.Tools.SafeApply (output.m_onPrepare);
			
			Robot ();
		}
		
		// Robot
		private void Robot ()
		{
			// NextPiece
			if (m_model.m_robot != null)
				m_model.m_robot.Prepare (m_model);
			
			Next ();
		}
		
		// Next
		private void Next ()
		{
			// A proxy model takes this piece's moves from network packets instead of from local
			// input.
			if (m_model.m_net != null && m_model.m_net.m_role == Net.Role.Proxy)
				m_next = new Proxy (m_model);
			else
				m_next = new Start (m_model);
		}
	}
}
