/*
 * Defines evaluators that score robot search states and set how wide each search level is.
 * BasicEvaluator takes per-depth candidate counts from a Depth preset. Judge turns them into a
 * LevelConfig for one search depth. EvaluatePreview and EvaluateNext pass a situation's feature
 * info to Score together with a table of weighted terms. TSpin and Dig only fill those two tables:
 * m_preQs for preview states and m_qs for next states.
 */
namespace TetrisModel.AI
{
    public abstract class BasicEvaluator : Evaluator
    {
        public BasicEvaluator(Depth depth)
        {
            // Each preset sets arrays indexed by search depth. Higher presets add one more entry,
            // so Judge returns nonzero counts one level deeper.
            switch (depth)
            {
                case Depth.Low:
                    m_preCounts = new int[] { 8, 6, 5, 5 };
                    m_nextCounts = new int[] { 4, 3, 2, 2 };
                    m_commenderDepth = 4;
                    break;

                case Depth.Normal:
                    m_preCounts = new int[] { 9, 8, 6, 5, 5 };
                    m_nextCounts = new int[] { 6, 4, 3, 2, 2 };
                    m_commenderDepth = 4;
                    break;

                case Depth.High:
                    m_preCounts = new int[] { 9, 8, 6, 5, 5, 5 };
                    m_nextCounts = new int[] { 6, 4, 3, 2, 2, 2 };
                    m_commenderDepth = 4;
                    break;
            }
        }

        /// <summary>
        /// Returns 0 beyond the table. For example, Normal at depth 5 gives a preCount and
        /// nextCount of 0.
        /// </summary>
        int Value(int[] vs, int index)
        {
            return index < vs.Length ? vs[index] : 0;
        }

        public override LevelConfig Judge(Situation s, int depth)
        {
            // The commander depth is the same for every level. It is 4 in all three presets.
            return new LevelConfig()
                {
                    m_preCount = Value(m_preCounts, depth),
                    m_nextCount = Value(m_nextCounts, depth),
                    m_commanderDepth = m_commenderDepth,
                    m_async = (m_preCounts.Length - depth) > 5
                };
        }

        public override int EvaluatePreview(Situation preview)
        {
            return Score(m_preQs, QInfoPreview(preview));
        }

        public override int EvaluateNext(Situation next)
        {
            return Score(m_qs, QInfoNext(next));
        }

        protected int[] m_preCounts;
        protected int[] m_nextCounts;

        protected int m_commenderDepth;

        /// <summary>
        /// Weight tables filled by the subclass constructors. The base constructor leaves them
        /// null.
        /// </summary>
        protected FQ[] m_preQs;
        protected FQ[] m_qs;
    }

    public class TSpin : BasicEvaluator
    {
        public TSpin(Depth depth)
            : base(depth)
        {
            // TSpin preview weights. T2Hole carries the largest positive weight (300), and each
            // hole costs -70.
            m_preQs = new FQ[]
            {
                new FQ( -8, new LandingY().Score),
                new FQ( -5, new MoveX().Score),
                new FQ(  1, new OrientN().Score),
                new FQ(  5, new Flat().Score), 
                new FQ(-10, new TransitionX().Score),
                new FQ( -5, new TransitionY().Score),
                new FQ(-70, new Hole().Score),
                new FQ(-20, new HoleDepth(5).Score),
                new FQ(300, new T2Hole().Score),
                new FQ(100, new Line().Score)
            };

            // Line carries -320 and Attack +270. Under these weights, a Line result with no
            // matching Attack score lowers the total.
            m_qs = new FQ[]
            {
                new FQ(-320, new Line().Score),
                new FQ( 270, new Attack().Score)
            };
        }
    }

    public class Dig : BasicEvaluator
    {
        public Dig(Depth depth)
            : base(depth)
        {
            // Same terms as TSpin, but without T2Hole, and with a much heavier hole penalty (-200
            // against -70).
            m_preQs = new FQ[]
            {
                new FQ( -8, new LandingY().Score),
                new FQ( -5, new MoveX().Score),
                new FQ(  1, new OrientN().Score),
                new FQ(  5, new Flat().Score), 
                new FQ(-10, new TransitionX().Score),
                new FQ( -5, new TransitionY().Score),
                new FQ(-200, new Hole().Score),
                new FQ(-20, new HoleDepth(5).Score),
                new FQ(100, new Line().Score)
            };

            // Next states are scored on Attack alone.
            m_qs = new FQ[]
            {
                new FQ(100, new Attack().Score)
            };
        }
    }
}
