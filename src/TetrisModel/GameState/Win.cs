/*
 * Adds one to the model's win count, fires the win event and then game over, and idles.
 */
using Common;

namespace TetrisModel {
    class Win : State {
        Model m_model;

        public Win(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            ++m_model.m_win;

            var output = m_model.m_output;
            Tools.SafeApply(output.m_onWin);
            Tools.SafeApply(output.m_onGameOver);

            m_next = new Idle(m_model);
        }
    }
}
