/*
 * Holds delegate slots for game events, each null until a listener assigns it.
 */
using System;

namespace TetrisModel
{
	public class Output
	{
		public Action m_onInit;
		public Action m_onReady;
		public Action<double> m_onGo;
		public Action m_onWait;
		public Action m_onPrepare;
		/// <summary>
		/// Unlike the Action slots, these two return a bool computed from the Model passed in.
		/// </summary>
		public Func<Model, bool> m_onCheckWin;
		public Func<Model, bool> m_onCheckLose;
		public Action m_onAIOops;
		public Action<BehaveType> m_onBehave;
		public Action<LockDelayType, double, double> m_onLockDelay;
		public Action m_onPaste;
		public Action<FullData> m_onFull;
		public Action<Attacker> m_onAttack;
		public Action<int> m_onSendJunk;
		public Action<int> m_onAddJunk;
		public Action m_onClear;
		public Action m_onLose;
		public Action m_onWin;
		public Action m_onGameOver;
	}
}
