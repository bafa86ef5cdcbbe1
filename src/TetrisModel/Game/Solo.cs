/*
 * Single-player game with one model and no net link; a robot controls the board when the config
 * asks for one. Reset builds new piece and hole generators and restarts the machine at Init.
 */
namespace TetrisModel.Game {
    public class Solo : Game {
        public Solo(GameConfig gc)
        : base(gc) {
            var tuning = m_gc.m_tuning;
            
            m_modelMain = new TetrisModel.Model();
            m_modelMain.m_tuning = tuning;
            m_modelMain.m_minoGen = MinoGenMgr.Create(tuning.m_minoGenType);
            m_modelMain.m_holeGen = HoleGenMgr.Create(tuning.m_holeGenType);
            m_modelMain.m_robot = m_gc.m_robotPlayer ? new AI.Robot(m_gc.m_robotConfigMain) : null;
            m_modelMain.m_net = null;
            m_modelMain.m_syncable = false;

            m_machineMain = new StateMachine(new TetrisModel.GameState.Init(m_modelMain));
        }

        public override void Pause() {
            m_machineMain.Pause();
        }

        public override void Resume() {
            m_machineMain.Resume();
        }

        /// <summary>
        /// New generators give the restarted game fresh piece and hole sequences. The final Resume
        /// unpauses the machine if the game was paused.
        /// </summary>
        public override void Reset() {
            var tuning = m_gc.m_tuning;

            m_modelMain.Reset();
            m_modelMain.m_minoGen = MinoGenMgr.Create(tuning.m_minoGenType);
            m_modelMain.m_holeGen = HoleGenMgr.Create(tuning.m_holeGenType);
            m_machineMain.m_current = new TetrisModel.GameState.Init(m_modelMain);

            Resume();
        }

        public override void Update(float dt) {
            m_machineMain.Update(dt);
        }
    }
}
