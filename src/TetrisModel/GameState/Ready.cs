/*
 * Sets up a fresh game situation: it draws as many preview minos as the tuning asks for from the
 * model's generator, builds a new Situation from them, fires the ready callback, then moves to Go.
 */
using TetrisModel;

namespace TetrisModel.GameState
{
	public class Ready : State
	{
		private Model m_model;
		
		public Ready (Model model)
		{
			m_model = model;
		}
		
		public override void Update ()
		{
			Situation ();
		}
		
		// Situation
		private void Situation ()
		{
			// Situation
			Mino[] previews = new Mino[m_model.m_tuning.m_preview];
			for (int p = 0; p != previews.Length; p++)
				previews [p] = m_model.m_minoGen ();
			m_model.m_situation = new TetrisModel.Situation (previews);
			
			Output ();
		}
		
		// Output
		private void Output ()
		{
			// Fire
			Common.Tools.SafeApply (m_model.m_output.m_onReady);
			
			m_next = new Go (m_model);
		}
	}
}
