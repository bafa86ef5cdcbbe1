/*
 * Writes the landed piece into the bit and mino boards and adds its full lines and attack to the
 * model's totals. It then reports paste, full-line and attack events, clears the current piece and
 * hands over to Clear, which removes the lines.
 */
using Common;

namespace TetrisModel.GameState {
    public class Paste : State {
        public Model m_model;
        
        public Paste(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            var situation = m_model.m_situation;

            situation.Paste(BoardType.BIT | BoardType.MINO);

            m_model.m_line += situation.m_fullData.m_count;

            situation.Attack();

            m_model.m_attack += situation.m_attacker.m_attack;

            Output();
        }

        void Output() {
            var situation = m_model.m_situation;
            var output = m_model.m_output;

            Tools.SafeApply(output.m_onPaste);

            if (situation.m_fullData.m_count > 0) {
                Tools.SafeApply(output.m_onFull, situation.m_fullData);
            }
            
            if (situation.m_attacker.m_attack > 0) {
                Tools.SafeApply(output.m_onAttack, situation.m_attacker);
            }

            Next();
        }

        void Next() {
            m_model.m_situation.m_tetris = null;
            m_next = new Clear(m_model);
        }
    }
}
