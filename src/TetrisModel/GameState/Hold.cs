/*
 * Reports a hold, tells the peer when networked, and goes to Prepare with the hold flag set.
 */
namespace TetrisModel.GameState {
    public class Hold : State {
        Model m_model;
        
        public Hold(Model model) {
            this.m_model = model;
        }

        public override void Update() {
            Common.Tools.SafeApply(m_model.m_output.m_onBehave, BehaveType.Hold);

            var net = m_model.m_net;
            if (net != null) {
                net.m_send(new Net.Pkg(Net.Pkg.ID.Hold));
            }

            m_next = new Prepare(m_model, true);
        }
    }
}
