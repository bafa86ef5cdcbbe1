/*
 * Holds the player's input as flags that game states read and clear. Key-down and key-up methods
 * set held states for horizontal movement and soft drop, and one-shot requests for step, rotation,
 * hard drop and hold, which states such as Start consume by setting them back to Idle. Junk is
 * summed here, and Resume clears every flag while setting m_wait.
 */
namespace TetrisModel
{
	public class Input
	{
		/// <summary>
		/// Values are -1, 0 and 1 for left, none and right.
		/// </summary>
		public enum HoriState
		{
			Idle = 0,
			Left = -1,
			Right = 1
		}
		
		public enum HoriStepState
		{
			Idle = 0,
			StepLeft = -1,
			StepRight = 1
		}

		public enum VertState
		{
			Idle = 0,
			SoftDrop,
			HardDrop
		}

		public enum RotateState
		{
			Idle = 0,
			ClockWise,
			AntiClockWise,
			Around
		}

		public enum HoldState
		{
			Idle = 0,
			Hold
		}

		/// <summary>
		/// m_horiState is the direction currently held; m_horiStepState records the latest press
		/// and is not cleared when the key is released.
		/// </summary>
		public HoriState m_horiState;
		public HoriStepState m_horiStepState;
		public VertState m_vertState;
		public RotateState m_rotateState;
		public HoldState m_holdState;
		public bool m_leftPressed;
		public bool m_rightPressed;
		public int m_junk;
		public bool m_wait;
		
		public Input ()
		{
		}

		public void LeftDown ()
		{
			m_leftPressed = true;
			m_horiState = HoriState.Left;
			m_horiStepState = HoriStepState.StepLeft;
		}
		
		public void LeftUp ()
		{
			m_leftPressed = false;
			m_horiState = HoriState.Idle;
			// If right is still held when left is released, movement falls back to right.
			if (m_rightPressed)
				m_horiState = HoriState.Right;
		}

		public void RightDown ()
		{
			m_rightPressed = true;
			m_horiState = HoriState.Right;
			m_horiStepState = HoriStepState.StepRight;
		}
		
		public void RightUp ()
		{
			m_rightPressed = false;
			m_horiState = HoriState.Idle;
			// Mirror of LeftUp: a still-held left takes over when right is released.
			if (m_leftPressed)
				m_horiState = HoriState.Left;
		}

		public void SoftDropDown ()
		{
			m_vertState = VertState.SoftDrop;
		}
		
		public void SoftDropUp ()
		{
			m_vertState = VertState.Idle;
		}

		public void HardDropDown ()
		{
			m_vertState = VertState.HardDrop;
		}

		public void ClockWiseDown ()
		{
			m_rotateState = RotateState.ClockWise;
		}

		public void AntiClockWiseDown ()
		{
			m_rotateState = RotateState.AntiClockWise;
		}
		
		public void AroundDown ()
		{
			m_rotateState = RotateState.Around;
		}

		public void HoldDown ()
		{
			m_holdState = HoldState.Hold;
		}
		
		public void AddJunk (int junk)
		{
			m_junk += junk;
		}
		
		public void Resume ()
		{
			m_horiState = HoriState.Idle;
			m_horiStepState = HoriStepState.Idle;
			m_vertState = VertState.Idle;
			m_rotateState = RotateState.Idle;
			m_holdState = HoldState.Idle;
			m_leftPressed = false;
			m_rightPressed = false;
			// m_wait ends true, so the next time Wait is entered it keeps waiting until something
			// clears it.
			m_wait = true;
		}
		
		public void Reset ()
		{
			Resume ();
			// Reset differs from Resume only in also discarding pending junk.
			m_junk = 0;
		}
	}
}
