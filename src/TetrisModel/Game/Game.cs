/*
 * Base for game modes: holds the config and two models with their state machines, and requires
 * subclasses to supply pause, reset, resume and per-frame update.
 */
namespace TetrisModel.Game
{
    public abstract class Game
    {
        protected GameConfig m_gc;
        public Model m_modelMain;
        public Model m_modelSecondary;
        protected StateMachine m_machineMain;
        protected StateMachine m_machineSecondary;

        public Game(GameConfig gc)
        {
            this.m_gc = gc;
        }

        public abstract void Pause();
        public abstract void Reset();
        public abstract void Resume();
        public abstract void Update(float dt);
    }
}
