/*
 * Moves the piece straight to its landing position and goes to Paste. A networked model first
 * sends a lock packet marked as a hard drop, with both last-move flags false. If the piece does
 * not fit where it stands, the state goes to Lose instead.
 */
using Common;

namespace TetrisModel.GameState {
    public class HardDrop : State {
        Model m_model;
        
        public HardDrop(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            DoHardDrop();
        }

        void DoHardDrop() {
            var situation = m_model.m_situation;
            var output = m_model.m_output;

            if (!situation.m_lockTable.Valid(situation.m_tetris)) {
                m_next = new Lose(m_model);
                return;
            }

            situation.m_tetris.m_pos = situation.m_lockTable.Lock(situation.m_tetris);

            if (output.m_onBehave != null) {
                output.m_onBehave(BehaveType.HardDrop);
            }

            PkgHardDrop();
        }

        void PkgHardDrop() {
            var net = m_model.m_net;
            if (net != null) {
                var situation = m_model.m_situation;
                net.m_send(new Net.PkgLock(m_model.m_playTime, situation.m_tetris, true, false, false));
            }

            m_next = new Paste(m_model);
        }
    }
}
