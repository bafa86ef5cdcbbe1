/*
 * Ends the game as a loss by firing the lose event and then game over, and then idles.
 */
using Common;

namespace TetrisModel {
    class Lose : State {
        Model m_model;

        public Lose(Model model) {
            this.m_model = model;
        }
        
        public override void Update() {
            var output = m_model.m_output;
            Tools.SafeApply(output.m_onLose);
            Tools.SafeApply(output.m_onGameOver);
            
            m_next = new Idle(m_model);
        }
    }
}
