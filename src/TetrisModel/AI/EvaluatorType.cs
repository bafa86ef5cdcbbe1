namespace TetrisModel.AI
{
    // 评估器类型 (EvaluatorMgr)
    public enum EvaluatorType
    {
        /// <summary>
        /// Selected per robot through RobotConfig.m_evaluatorType, which defaults to Normal.
        /// </summary>
        Fast,
        Normal,
        Deep
    }

    // 预读深度 (BasicEvaluator)
    public enum Depth
    {
        Low,
        Normal,
        High
    }
}
