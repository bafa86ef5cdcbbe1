/*
 * End state: clears input once on entry, then yields every frame without changing state.
 */
namespace TetrisModel {
    public class Idle : State {
        Model m_model;

        public Idle(Model model) {
            this.m_model = model;
            this.m_model.m_input.Reset();
        }

        public override void Update() {
            m_next = this;
            m_yield = 1;
        }
    }
}
