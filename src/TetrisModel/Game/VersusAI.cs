/*
 * Plays two local models against each other with no network. The secondary model is always driven
 * by a robot, and the main one is too when the config sets a robot player. Each model's events act
 * directly on the other: a wait releases the other's wait flag, junk sent is added to the other's
 * pending junk, and a loss puts the other machine into Win. Both models draw from one piece source
 * and one hole source, each split by Tee.
 */
using Common;

namespace TetrisModel.Game {
    public class VersusAI : Game {
        public VersusAI(GameConfig gc) 
        : base(gc) {
            m_modelMain = new TetrisModel.Model();
            m_modelSecondary = new TetrisModel.Model();

            m_modelMain.m_tuning = m_gc.m_tuning;
            m_modelSecondary.m_tuning = m_gc.m_tuning;

            m_modelMain.m_robot = m_gc.m_robotPlayer ? new AI.Robot(m_gc.m_robotConfigMain) : null;
            // With a robot player on both sides, the opponent uses the secondary config; otherwise
            // it uses the main config.
            m_modelSecondary.m_robot = new AI.Robot(m_gc.m_robotPlayer ? m_gc.m_robotConfigSecondary : m_gc.m_robotConfigMain);

            m_modelMain.m_net = null;
            m_modelSecondary.m_net = null;

            Gen();

            m_modelMain.m_output.m_onWait += () => {
                m_modelSecondary.m_input.m_wait = false;
            };

            m_modelSecondary.m_output.m_onWait += () => {
                m_modelMain.m_input.m_wait = false;
            };

            m_modelMain.m_output.m_onSendJunk += (junk) => m_modelSecondary.m_input.m_junk += junk;
            m_modelSecondary.m_output.m_onSendJunk += (junk) => m_modelMain.m_input.m_junk += junk;

            m_modelMain.m_output.m_onLose += () => {
                m_machineSecondary.m_current = new Win(m_modelSecondary);
            };
            m_modelSecondary.m_output.m_onLose += () => {
                m_machineMain.m_current = new Win(m_modelMain);
            };

            m_modelMain.m_syncable = true;
            m_modelSecondary.m_syncable = true;

            m_machineMain = new StateMachine(new TetrisModel.GameState.Init(m_modelMain));
            m_machineSecondary = new StateMachine(new TetrisModel.GameState.Init(m_modelSecondary));

            // Must come after both machines exist, since Reset writes their current states. It
            // also calls Gen again.
            Reset();
        }

        /// <summary>
        /// Builds fresh piece and hole generators from the tuning's types and splits each into one
        /// stream per model.
        /// </summary>
        private void Gen() {
            Tuning tuning = m_gc.m_tuning;

            var minoGenMaker = MinoGenMgr.Create(tuning.m_minoGenType);
            var minoGen = Tee<Mino>.Create(minoGenMaker, 2);
            m_modelMain.m_minoGen = minoGen[0].Gen;
            m_modelSecondary.m_minoGen = minoGen[1].Gen;

            var holeGenMaker = HoleGenMgr.Create(tuning.m_holeGenType);
            var holeGen = Tee<byte>.Create(holeGenMaker, 2);
            m_modelMain.m_holeGen = holeGen[0].Gen;
            m_modelSecondary.m_holeGen = holeGen[1].Gen;          
        }


        public override void Pause() {
            m_machineMain.Pause();
            m_machineSecondary.Pause();
        }

        public override void Resume() {
            m_machineMain.Resume();
            m_machineSecondary.Resume();
        }

        /// <summary>
        /// Regenerates the shared sources before resetting the models and restarting both machines
        /// at Init.
        /// </summary>
        public override void Reset() {
            Gen();

            m_modelMain.Reset();
            m_modelSecondary.Reset();

            m_machineMain.m_current = new GameState.Init(m_modelMain);
            m_machineSecondary.m_current = new GameState.Init(m_modelSecondary);

            Resume();
        }

        public override void Update(float dt) {
            m_machineMain.Update(dt);
            m_machineSecondary.Update(dt);
        }
    }
}
