/*
 * Drives a piece from network packets instead of input, for a proxy-role model. Each Update pops
 * one queued packet: Hold or Next starts a new Prepare, a Tetris packet updates the falling piece
 * and play time and then reads the next packet at once, and a Lock packet copies the final piece
 * and move flags and moves on to Paste.
 */
using TetrisModel.Net;

namespace TetrisModel.GameState
{
	public class Proxy : State
	{
		private Model m_model;
		
		public Proxy (Model model)
		{
			m_model = model;
		}
		
		public override void Update ()
		{
			Recv (m_model.m_net.Pop ());
		}
		
		private void Recv (Pkg p)
		{
			// With the queue empty the state stays current and sets m_yield to 1, polling again on
			// a later update.
			if (p == null) {
				m_next = this;
				m_yield = 1;
				return;
			}
			switch (p.m_id) {
			case Pkg.ID.Hold:
			case Pkg.ID.Next:
				m_next = new Prepare (m_model, p.m_id == Pkg.ID.Hold);
				break;
			case Pkg.ID.Tetris:
				RecvTetris (p as PkgTetris);
				break;
			case Pkg.ID.Lock:
				RecvLock (p as PkgLock);
				break;
			}
		}
		
		private void RecvTetris (PkgTetris p)
		{
			m_model.m_playTime = p.m_playtime;
			m_model.m_situation.m_tetris = p.m_tetris;
			// Consecutive Tetris packets are drained within one update by recursing until a packet
			// that changes state or an empty queue.
			Recv (m_model.m_net.Pop ());
		}
		
		private void RecvLock (PkgLock p)
		{
			Situation s = m_model.m_situation;
			Output output = m_model.m_output;
			
			m_model.m_playTime = p.m_playtime;
			Common.Tools.SafeApply (output.m_onBehave, p.m_harddrop ? BehaveType.HardDrop : BehaveType.SoftDrop);
			s.m_tetris = p.m_tetris;
			s.m_rotatedLastMove = p.m_rotatedLastMove;
			s.m_wallKickedLastMove = p.m_wallkickedLastMove;
			m_next = new Paste (m_model);
		}
	}
}
