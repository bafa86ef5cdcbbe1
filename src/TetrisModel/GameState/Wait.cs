/*
 * Pauses between pieces: entering fires the wait callback once, then Update yields while
 * input.m_wait stays true; once it is cleared, input is reset, the sync counter zeroed and a new
 * Next piece prepared.
 */
using UnityEngine;

namespace TetrisModel.GameState
{
	public class Wait : State
	{
		private Model m_model;
		
		public Wait (Model model)
		{
			m_model = model;
			
			Common.Tools.SafeApply (m_model.m_output.m_onWait);
		}
		
		public override void Update ()
		{
			Input input = m_model.m_input;
			
			if (input.m_wait) {
				m_next = this;
				m_yield = 1;
				return;
			}
			
			input.Resume ();
			m_model.m_sync = 0;
			m_next = new Prepare (m_model, false);
		}
	}
}
