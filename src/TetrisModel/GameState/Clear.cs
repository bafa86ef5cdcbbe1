/*
 * Finishes a placed piece. After an optional delay while full lines are shown, it trades the
 * piece's attack against pending junk or inserts junk rows, clears full lines and moves to
 * Prepare. On a Proxy-role model it waits for the peer's Clear packet and uses the junk value it
 * carries, so the mirrored board gets the same junk as the peer's board.
 */
using System;
using System.Linq;
using Common;

namespace TetrisModel.GameState {
    public class Clear : State {
        public Model m_model;

        /// <summary>
        /// Time spent in the clear delay; it grows only while there are full lines.
        /// </summary>
        double m_clearDelayAcc;

        public Clear(Model model) {
            this.m_model = model;
            this.m_clearDelayAcc = 0d;
        }

        public override void Update() {
            var net = m_model.m_net;
            if (net != null && net.m_role == Net.Role.Proxy) { ProxyClear(); return; }

            LocalClear();
        }

        void ProxyClear() {
            var p = m_model.m_net.Pop();
            // Until the Clear packet arrives, the state stays current and yields each frame.
            if (p != null && p.m_id == Net.Pkg.ID.Clear) {
                m_model.m_input.m_junk = (p as Net.PkgClear).m_junk;
                DoClear();
                return;
            }

            m_next = this;
            m_yield = 1;
        }

        void LocalClear() {
            var situation = m_model.m_situation;
            var tuning = m_model.m_tuning;

            // With no full lines, the delay is skipped.
            if (situation.m_fullData.m_count > 0 && m_clearDelayAcc < tuning.m_clearDelay) {
                m_clearDelayAcc += m_deltaTime;
                m_next = this;
                m_yield = 1;
                return;
            }

            DoClear();
        }

        void DoClear() {
            var net = m_model.m_net;
            // The Local side sends its pending junk before applying it; the peer's ProxyClear uses
            // that value.
            if (net != null && net.m_role == Net.Role.Local) {
                net.m_send(new Net.PkgClear(m_model.m_input.m_junk));
            }

            Attack();
        }

        void Attack() {
            var situation = m_model.m_situation;
            var input = m_model.m_input;
            var output = m_model.m_output;
            
            int lineNum = situation.m_fullData.m_count;
            int attack = situation.m_attacker.m_attack;
            UTools.P("{0} {1}", lineNum, attack);
            // Clearing lines first cancels pending junk, then sends what is left. Example: attack
            // 4 against pending junk 3 cancels 3, leaves junk 0 and sends 1.
            if (lineNum > 0) {
                int cancelJunk = Math.Min(attack, input.m_junk);
                attack -= cancelJunk;
                input.m_junk -= cancelJunk;

                if (attack > 0) {
                    Tools.SafeApply(output.m_onSendJunk, attack);
                }
            } else {
                // With no lines cleared, pending junk is put onto the board, at most 20 rows per
                // piece. Example: 25 pending puts in 20 and keeps 5 for the next piece.
                int junkGen = Math.Min(input.m_junk, 20);
                situation.Junk(junkGen, m_model.m_tuning.m_holeGenMethod, m_model.m_holeGen);

                m_model.m_junk += junkGen;

                input.m_junk -= junkGen;
                Tools.SafeApply(output.m_onAddJunk, junkGen);
            }

            m_model.m_situation.Clear(BoardType.BIT | BoardType.MINO);
            Tools.SafeApply(output.m_onClear);

            m_next = new Prepare(m_model, false);
        }
    }
}
