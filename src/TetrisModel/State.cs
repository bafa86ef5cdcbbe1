/*
 * Runs a chain of states: each Update names its successor and may yield calls, and StateMachine
 * walks the chain while it is not paused. Delay stands in front of a state until enough time has
 * built up.
 */
namespace TetrisModel
{
	public abstract class State
	{
		public State m_next;
		public int m_yield;
		public float m_deltaTime;
		public abstract void Update();
		
		public State()
		{
			m_next = null;
			m_yield = 0;
			m_deltaTime = 0;
		}
	}
	
	public class Delay : State
	{
		State m_delayed;
		float m_time;
		float m_acc;
		int m_step;
		
		public Delay(State delayed, float time, int step = 1)
		{
			m_delayed = delayed;
			m_time = time;
			m_acc = 0;
			m_step = step;
		}
		
		public override void Update()
		{
			m_acc += m_deltaTime;
			if (m_acc < m_time)
			{
				m_next = this;
				m_yield = m_step;
			}
			else
			{
				m_next = m_delayed;
			}
		}
	}
	
	public class StateMachine
	{
		public State m_current;
		int m_pause;
		
		public StateMachine(State start)
		{
			m_current = start;
		}
		
		public void Pause()
		{
			++m_pause;
		}
		
		public void Resume()
		{
			if (m_pause > 0) --m_pause;
		}
		
		public void Delay(float time, int step = 1)
		{
			m_current = new Delay(m_current, time, step);
		}
		
		public void Update(float deltaTime)
		{
			// Runs states back to back in one call until one yields, the chain ends or a pause is
			// active. A Delay with step 2 updates once and then spends its yield over this call
			// and the next, so it updates every second call.
			while (m_current != null && m_pause <= 0)
			{
				if (m_current.m_yield > 0)
				{
					--m_current.m_yield;
					break;
				}
				m_current.m_deltaTime = deltaTime;
				m_current.Update();
				m_current = m_current.m_next;
			}
		}
	}
}
