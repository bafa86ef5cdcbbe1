/*
 * Builds evaluators by type and defines the board snapshot (QInfo) and the weighted quota (FQ)
 * that evaluators sum. Every known type yields a DigLine with a threshold of 14 and Low dig depth,
 * wrapping a TSpin evaluator; only the TSpin depth differs between Fast, Normal and Deep.
 */
using System;

namespace TetrisModel.AI
{

    class EvaluatorMgr
    {
        public EvaluatorMgr()
        {
        }

        public static Evaluator Create(EvaluatorType et)
        {
            switch (et)
            {
                case EvaluatorType.Fast: return Fast();
                case EvaluatorType.Normal: return Normal();
                case EvaluatorType.Deep: return Deep();
                // Unknown types give null, which Searcher then stores as its evaluator.
                default: return null;
            }
        }

        private static Evaluator Fast()
        {
            Evaluator eTSpin = new TSpin(Depth.Low);
            return new DigLine(eTSpin, 14, Depth.Low);
        }

        private static Evaluator Normal()
        {
            Evaluator eTSpin = new TSpin(Depth.Normal);
            return new DigLine(eTSpin, 14, Depth.Low);
        }

        private static Evaluator Deep()
        {
            Evaluator eTSpin = new TSpin(Depth.High);
            return new DigLine(eTSpin, 14, Depth.Low);
        }
    }

    public class QInfo
    {
        public BoardBit m_boardBit;
        public Tetris m_locked;
        public int m_line;
        public int m_attack;
        public int[] m_heights;
        public int m_minHIndex;
        public int m_maxHIndex;

        public void Heights()
        {
            m_heights = m_boardBit.Heights();
        }

        public void MinHMaxH()
        {
            // Needs m_heights from Heights first. Strict comparisons keep the first column on
            // ties, e.g. heights 2,1,1,5 give min index 1 and max index 3.
            m_minHIndex = 0;
            m_maxHIndex = 0;
            for (int i = 1; i != m_heights.Length; ++i)
            {
                if (m_heights[i] < m_heights[m_minHIndex])
                    m_minHIndex = i;
                if (m_heights[m_maxHIndex] < m_heights[i])
                    m_maxHIndex = i;
            }
        }
    }

    public struct FQ
    {
        public int m_factor;
        public Func<QInfo, int> m_quota;

        public FQ(int factor, Func<QInfo, int> quota)
        {
            m_factor = factor;
            m_quota = quota;
        }

        public int Score(QInfo info)
        {
            // The quota's raw value scaled by its weight; a negative factor turns the quota into a
            // penalty.
            return m_factor * m_quota(info);
        }
    }
}
