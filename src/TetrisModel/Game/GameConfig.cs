/*
 * Default settings shared by the game modes: tuning, robot settings for each model (Normal
 * evaluator for the main one, Deep for the secondary), the 40-line target read by Line, Dig's junk
 * settings and network settings.
 */
namespace TetrisModel.Game
{
    using TetrisModel.AI;

    public class GameConfig
    {
        public Tuning m_tuning;
        public bool m_robotPlayer;
        public RobotConfig m_robotConfigMain;
        public RobotConfig m_robotConfigSecondary;
        public int m_lineConfig;
        public DigConfig m_digConfig;
        public TetrisModel.Net.NetConfig m_netConfig;

        public GameConfig()
        {
            this.m_tuning = new Tuning();
            this.m_robotPlayer = false;
            this.m_robotConfigMain = new RobotConfig();
            this.m_robotConfigMain.m_evaluatorType = EvaluatorType.Normal;
            this.m_robotConfigSecondary = new RobotConfig();
            this.m_robotConfigSecondary.m_evaluatorType = EvaluatorType.Deep;
            this.m_lineConfig = 40;
            this.m_digConfig = new DigConfig();
            this.m_netConfig = new TetrisModel.Net.NetConfig();
        }
    }
}
