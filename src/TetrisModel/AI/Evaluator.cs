/*
 * Base for board evaluators: subclasses set per-level search widths through Judge and score
 * placements through EvaluatePreview and EvaluateNext. Each pass works on a QInfo snapshot built
 * by one of the three QInfo helpers, and Score sums weighted quotas over it.
 */
using Common;


namespace TetrisModel.AI
{
    public abstract class Evaluator
    {
        protected QInfo QInfoJudge(Situation s, int depth)
        {
            QInfo info = new QInfo();
            info.m_boardBit = s.m_boardBit;
            // Heights must run before MinHMaxH, which reads m_heights.
            info.Heights();
            info.MinHMaxH();
            return info;
        }

        public virtual LevelConfig Judge(Situation s, int depth)
        {
            return new LevelConfig();
        }

        protected QInfo QInfoPreview(Situation preview)
        {
            QInfo info = new QInfo();
            info.m_boardBit = preview.m_boardBit;
            info.m_locked = preview.m_tetris;
            info.m_line = preview.m_line;
            info.m_attack = 0;
            info.Heights();
            info.MinHMaxH();
            return info;
        }

        public virtual int EvaluatePreview(Situation preview) { return 0; }

        protected QInfo QInfoNext(Situation next)
        {
            QInfo info = new QInfo();
            info.m_boardBit = next.m_boardBit;
            // Heights and the min/max indexes stay unset here, unlike in the other two helpers.
            info.m_locked = null;
            info.m_line = next.m_line;
            info.m_attack = next.m_attack;
            return info;
        }

        public virtual int EvaluateNext(Situation next) { return 0; }

        protected int Score(FQ[] qs, QInfo info)
        {
            // Adds factor times quota for every FQ, starting from 0, so an empty array scores 0.
            return Tools.Foldl(0, qs, (acc, q) => acc + q.Score(info));
        }
    }

}
