/*
 * Runs a piece's start phase, before it begins to drop. Each Update runs one fixed chain: robot
 * step, hard-drop and hold checks, horizontal hold timing, rotation in place, a rate-limited
 * network snapshot, then the start delay. Until that delay passes the state repeats itself and
 * advances play time; after it, Check chooses Win, Lose or Drop, passing the accumulated left and
 * right hold times to Drop.
 */
using UnityEngine;

using TetrisModel;
using TetrisModel.Net;

namespace TetrisModel.GameState
{
	public class Start : State
	{
		private Model m_model;
		/// <summary>
		/// Running sums of m_deltaTime: since this state began, and while left or right has been
		/// held.
		/// </summary>
		private double m_startDelayAcc;
		private double m_leftDelayAcc;
		private double m_rightDelayAcc;
		private double m_pkgTetrisDelayAcc;
		/// <summary>
		/// Clone of the last piece considered for sending, compared against to skip unchanged
		/// snapshots.
		/// </summary>
		private Tetris m_pkgTetrisPrev;
		
		public Start (Model model)
		{
			m_model = model;
			m_startDelayAcc = 0;
			m_leftDelayAcc = 0;
			m_rightDelayAcc = 0;
			m_pkgTetrisDelayAcc = 0;
		}
		
		public override void Update ()
		{
			Robot ();
		}
		
		// Robot
		private void Robot ()
		{
			// Robot
			if (m_model.m_robot != null)
				m_model.m_robot.Start (m_model, m_deltaTime);
			
			HardDrop ();
		}
		
		// HardDrop
		private void HardDrop ()
		{
			Input input = m_model.m_input;
			
			if (input.m_vertState == Input.VertState.HardDrop) {
				// The hard-drop request is consumed here so it acts once, skipping hold, rotation
				// and the start delay.
				input.m_vertState = Input.VertState.Idle;
				m_next = new HardDrop (m_model);
				return;
			}
			
			Hold ();
		}
		
		// Hold
		private void Hold ()
		{
			Situation situation = m_model.m_situation;
			Input input = m_model.m_input;
			Output output = m_model.m_output;
			
			if (input.m_holdState == Input.HoldState.Hold) {
				// The hold request is cleared even when holding is not allowed, so a refused hold
				// reports HoldFail once instead of on every update.
				input.m_holdState = Input.HoldState.Idle;
				if (situation.m_canHold) {
					m_next = new Hold (m_model);
					return;
				}
				Common.Tools.SafeApply (output.m_onBehave, BehaveType.HoldFail);
			}
			
			HoriDelay ();
		}
		
		// HoriDelay
		private void HoriDelay ()
		{
			switch (m_model.m_input.m_horiState) {
			case Input.HoriState.Idle:
				// Releasing both directions resets both timers; switching from one side to the
				// other keeps the released side's time.
				m_leftDelayAcc = 0;
				m_rightDelayAcc = 0;
				break;
			case Input.HoriState.Left:
				m_leftDelayAcc += m_deltaTime;
				break;
			case Input.HoriState.Right:
				m_rightDelayAcc += m_deltaTime;
				break;
			}
			
			Rotate ();
		}
		
		// Rotate
		private void Rotate ()
		{
			Situation situation = m_model.m_situation;
			Input input = m_model.m_input;
			Output output = m_model.m_output;
			
			switch (input.m_rotateState) {
			case Input.RotateState.ClockWise:
				situation.m_tetris = situation.m_tetris.ClockWise ();
				break;
			case Input.RotateState.AntiClockWise:
				situation.m_tetris = situation.m_tetris.AntiClockWise ();
				break;
			case Input.RotateState.Around:
				situation.m_tetris = situation.m_tetris.Around ();
				break;
			}
			// After any rotation, and on every update, the piece is put back at StartPos for its
			// current orient, so rotation here never moves it away from the spawn spot.
			situation.m_tetris.m_pos = situation.m_tetris.StartPos ();
			
			if (input.m_rotateState != Input.RotateState.Idle && output.m_onBehave != null)
				output.m_onBehave (BehaveType.Rotate);
			
			// Rotation is one-shot: clearing it means each press turns the piece once.
			input.m_rotateState = Input.RotateState.Idle;
			
			PkgTetris ();
		}
		
		// PkgTetris
		private void PkgTetris ()
		{
			Net.Net net = m_model.m_net;
			
			if (net != null) {
				m_pkgTetrisDelayAcc += m_deltaTime;
				
				// With the default delay of 0.5, a snapshot is considered only after more than 0.5
				// of accumulated m_deltaTime, then the timer restarts from zero.
				if (m_pkgTetrisDelayAcc > net.m_netConfig.m_tetrisDelay) { // Send
					m_pkgTetrisDelayAcc = 0;
					Tetris tetris = m_model.m_situation.m_tetris;
					
					// Not last && different -> Send
					if (m_pkgTetrisPrev == null || tetris != m_pkgTetrisPrev)
						net.m_send (new PkgTetris (m_model.m_playTime, tetris));
					
					// Cache (NOTE: Clone)
					m_pkgTetrisPrev = tetris.Clone () as Tetris;
				}
			}
			
			Delay ();
		}
		
		// Delay
		private void Delay ()
		{
			m_startDelayAcc += m_deltaTime;
			// Play time advances only while waiting; the update that crosses the delay goes to
			// Check without adding its delta.
			if (m_startDelayAcc > m_model.m_tuning.m_startDelay)
				Check ();
			else {
				m_model.m_playTime += m_deltaTime;
				
				m_yield = 1;
				m_next = this;
			}
		}
		
		// Check
		private void Check ()
		{
			Output output = m_model.m_output;
			Situation situation = m_model.m_situation;
			// Win is tested before lose, a null callback counts as no result, and a piece whose
			// start spot fails the lock table check also loses.
			if (output.m_onCheckWin != null && output.m_onCheckWin (m_model)) // Win
				m_next = new Win (m_model);
			else if (output.m_onCheckLose != null && output.m_onCheckLose (m_model)) // Lose
				m_next = new Lose (m_model);
			else if (!situation.m_lockTable.Valid (situation.m_tetris)) // Lose
				m_next = new Lose (m_model);
			else
				m_next = new Drop (m_model, m_leftDelayAcc, m_rightDelayAcc);
		}
	}
}
