/*
 * Counts down the ready delay, reporting the time left to the go event each frame. It moves to
 * Prepare once the time left falls below zero.
 */
using Common;

namespace TetrisModel.GameState {
    public class Go : State {
        Model m_model;
        double m_goAcc;

        public Go(Model model) {
            this.m_model = model;
            this.m_goAcc = 0d;
        }

        public override void Update() {
            var output = m_model.m_output;
            var tuning = m_model.m_tuning;
            m_goAcc += m_deltaTime;
            Tools.SafeApply(output.m_onGo, tuning.m_readyDelay - m_goAcc);

            if (tuning.m_readyDelay - m_goAcc < 0) {
                m_next = new Prepare(m_model, false);
                return;
            }

            m_next = this;
            m_yield = 1;
        }
    }
}
