/*
 * Reports init, then goes to Ready for an offline model or to NetReady for a networked one.
 * NetReady polls the net queue each frame until a Ready packet arrives.
 */
using Common;
using TetrisModel;
using TetrisModel.Net;

namespace TetrisModel.GameState {
    public class Init : State {
        Model m_model;

        public Init(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            Tools.SafeApply(m_model.m_output.m_onInit);

            if (m_model.m_net == null) {
                m_next = new Ready(m_model);
            } else {
                m_next = new NetReady(m_model);
            }
            // The yield is set on the next state, not on this one.
            m_next.m_yield = 1;
        }
    }

    public class NetReady : State {
        Model m_model;

        public NetReady(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            var net = m_model.m_net;
            var p = net.Pop();
            if (p != null && p.m_id == Pkg.ID.Ready) {
                m_next = new Ready(m_model);
                return;
            }

            m_next = this;
            m_yield = 1;
        }
    }
}
