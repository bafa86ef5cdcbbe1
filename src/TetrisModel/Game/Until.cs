/*
 * Single-player game that wires WinPred and LosePred to the model's win and lose checks. Both
 * return false here; subclasses override them to set end conditions.
 */
using Common;

namespace TetrisModel.Game {
    public class Until : Solo {
        public Until(GameConfig config)
        : base(config) {
            var output = m_modelMain.m_output;
            output.m_onCheckWin += WinPred;
            output.m_onCheckLose += LosePred;
        }

        protected virtual bool WinPred(Model model) {
            return false;
        }

        protected virtual bool LosePred(Model model) {
            return false;
        }
    }
}
