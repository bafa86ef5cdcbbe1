/*
 * Evaluators that hand scoring to an inner evaluator chosen per level; DigLine picks it in Judge
 * from the board's highest column.
 */
namespace TetrisModel.AI
{
    // 基于选择性的型板
    public class SelectedEvaluator : Evaluator
    {
        public SelectedEvaluator()
        {
        }

        public override int EvaluatePreview(Situation preview)
        {
            return m_select.EvaluatePreview(preview);
        }

        public override int EvaluateNext(Situation next)
        {
            return m_select.EvaluateNext(next);
        }

        /// <summary>
        /// Set by a subclass's Judge; the Evaluate calls use whatever Judge chose last.
        /// </summary>
        protected Evaluator m_select;
    }

    // 大于某段落, 进入挖掘模式, 否则回归正常模式
    public class DigLine : SelectedEvaluator
    {
        public DigLine(Evaluator basic, int digLine, Depth digDepth)
        {
            m_basic = basic;
            m_digLine = digLine;
            m_dig = new Dig(digDepth);
        }

        public override LevelConfig Judge(Situation s, int depth)
        {
            QInfo info = QInfoJudge(s, depth);
            int maxH = info.m_heights[info.m_maxHIndex];
            // E.g. with m_digLine 14, a highest column of 15 selects m_dig and a highest column of
            // 14 keeps m_basic.
            m_select = maxH > m_digLine ? m_dig : m_basic;
            return m_select.Judge(s, depth);
        }

        private Evaluator m_basic;
        private int m_digLine;
        private Dig m_dig;
    }

}
