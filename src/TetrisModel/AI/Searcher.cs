/*
 * Finds a placement plan by depth-first search over the current piece and the hold alternative.
 * Each level lists the lock positions from the lock table and scores them with the evaluator's
 * preview pass, keeping the best few. It then asks Commander for a command path to each, rescores
 * the results with the next pass and recurses into the best few. The evaluator's Judge sets these
 * widths per level and ends the search. Search returns the best leaf path as a Strategy of Steps,
 * while SearchAsync can split a level into parallel sub-searches.
 */
using System;
using System.Collections.Generic;
using Common;


namespace TetrisModel.AI
{

    // 搜索器
    public class Searcher
    {
        public Searcher(EvaluatorType et, int junk = 0)
        {
            m_junk = junk;
            m_e = EvaluatorMgr.Create(et);
            InitTicker();
        }

        public Task<Strategy> SearchAsync(Situation s, int depth = 0)
        {
            return new FuncTask<Strategy>(ctx =>
            {
                LevelConfig sc = m_e.Judge(s, depth);
                // Levels that Judge marks as not async run the whole remaining search
                // synchronously.
                if (!sc.m_async)
                    return new Constant<Strategy>(Search(s, depth, ctx.m_token));

                var nextSts = Nexts(s, sc, depth).ToArray();

                return TT.Bind<Strategy[], Strategy>(new Parallel<Strategy>(nextSts.Map(nextSt => SearchAsync(nextSt.m_nextS, depth + 1))), (sts) =>
                {
                    int j = 0;
                    for (int i = 0; i != sts.Length; ++i)
                    {
                        if (sts[i] == null)
                            continue;
                        // Picks the sub-strategy whose final step scores highest, skipping nulls;
                        // the first non-null one replaces a null candidate at j.
                        if (sts[j] == null || sts[j].m_steps.Last().m_score < sts[i].m_steps.Last().m_score)
                            j = i;
                    }
                    if (sts[j] == null)
                        return null;
                    // Prefixes the chosen child's steps with the step that led to it.
                    return new Strategy(LList<Step>.Cons(nextSts[j], sts[j].m_steps), m_junk);
                });
            });
        }

        public Strategy Search(Situation orig, int depth = 0, CancelToken token = null)
        {
            SearchTickerStart();
            // A sentinel step holds the root situation with the lowest possible score, so any
            // finished leaf beats it.
            Strategy optS = new Strategy(new LList<Step>(new Step(null, null, false) { m_nextS = orig, m_score = int.MinValue }, null), m_junk);
            Level(optS, optS.m_steps, depth, token);
            // The best path is stored leaf first. Reversing it and dropping the sentinel leaves
            // the steps from the root; null means no leaf below the root was found.
            optS.m_steps = LList<Step>.Reverse(optS.m_steps).Cdr();
            if (optS.m_steps == null)
                optS = null;
            SearchTickerStop();
            ShowTickResult();
            return optS;
        }

        public void Level(Strategy bestSt, LList<Step> sts, int depth, CancelToken token)
        {
            if (token != null && token.Canceled)
                return;

            Step s = sts.Car();
            Situation ss = s.m_nextS;
            LevelConfig c = m_e.Judge(ss, depth);
            // A leaf is reached when Judge allows no candidates or no piece is left. Only the leaf
            // step's own score is compared, and the whole path to it is kept.
            if (c.m_preCount == 0 || c.m_nextCount == 0 || ss.m_tetris.m_mino == Mino.None)
            {
                if (bestSt.m_steps.Car().m_score < s.m_score)
                    bestSt.m_steps = sts;
                return;
            }
            foreach (var nextSt in Nexts(s.m_nextS, c, depth))
                Level(bestSt, LList<Step>.Cons(nextSt, sts), depth + 1, token);
        }

        private List<Step> Nexts(Situation s, LevelConfig sc, int depth)
        {
            Situation ntS = null;
            // The hold branch is skipped when holding would swap a piece for an identical one or
            // leave no piece.
            if (s.m_hold == null || s.m_tetris.m_mino != s.m_hold.m_mino)
            {
                ntS = s.Clone() as Situation;
                ntS.Hold(null);
                if (ntS.m_tetris.m_mino == Mino.None)
                    ntS = null;
                else
                    ntS.LockTable();
            }
            List<Step> rawSts = RawSteps(s, ntS);

            List<Step> preSts = PreviewSteps(s, ntS, rawSts, sc, depth);

            List<Step> nextSts = NextSteps(s, ntS, preSts, sc, depth);

            return nextSts;
        }

        private List<Step> PreviewSteps(Situation s, Situation holdS, List<Step> rawSts, LevelConfig sc, int depth)
        {
            var preSts = new List<Step>(rawSts.Count);
            preSts.AddRange(rawSts.Map(rawSt => PreviewStep(s, holdS, rawSt)));
            // Sorts by score in descending order, then trims to m_preCount.
            preSts.Sort((a, b) => b.m_score.CompareTo(a.m_score));
            preSts = preSts.GetRange(0, Math.Min(preSts.Count, sc.m_preCount));
            return preSts;
        }

        private List<Step> NextSteps(Situation s, Situation holdS, List<Step> preSts, LevelConfig sc, int depth)
        {
            var commander = new Commander(sc);
            var nextSts = new List<Step>(preSts.Count);
            // Drops placements that Commander cannot reach.
            nextSts.AddRange(preSts.Map(preSt => NextStep(s, holdS, preSt, commander)).Filter(nextSt => nextSt != null));
            nextSts.Sort((a, b) => b.m_score.CompareTo(a.m_score));
            nextSts = nextSts.GetRange(0, Math.Min(nextSts.Count, sc.m_nextCount));
            foreach (Step nextSt in nextSts)
                nextSt.m_nextS.LockTable();
            return nextSts;
        }

        // Preview评估器(根据Locked评估特征)
        private Step PreviewStep(Situation s, Situation holdS, Step rawSt)
        {
            Step preSt = new Step(rawSt.m_locked, null, rawSt.m_hold);
            Situation preS = preSt.m_hold ? holdS : s;
            Tetris tetris = preS.m_tetris;
            // The shared situation is changed in place and restored below in reverse order, so
            // each preview sees the original board.
            preS.m_tetris = preSt.m_locked;
            preS.Paste(BoardType.BIT);
            FullData fd = preS.m_fullData;
            // Cleared rows are counted into m_line only for the evaluation.
            preS.m_line += fd.m_count;
            preSt.m_nextS = null;
            preSt.m_score = m_e.EvaluatePreview(preS);
            preS.m_line -= fd.m_count;
            preS.Cut(BoardType.BIT);
            preS.m_tetris = tetris;
            return preSt;
        }

        // Next评估器(根据NextS评估特征)
        private Step NextStep(Situation s, Situation holdS, Step preSt, Commander c)
        {
            Situation curS = preSt.m_hold ? holdS : s;
            LList<Command> ps = c.Search(curS, curS.m_tetris, preSt.m_locked);
            if (ps == null)
                return null;
            Step nextSt = new Step(preSt.m_locked, ps, preSt.m_hold);
            curS = nextSt.ForwardNoHold(curS);
            nextSt.m_nextS = curS;
            // The final score is the preview score plus the next evaluation of the situation after
            // the placement.
            nextSt.m_score = preSt.m_score + m_e.EvaluateNext(nextSt.m_nextS);
            return nextSt;
        }

        private List<Step> RawSteps(Situation s, Situation holdS)
        {
            List<Step> steps = new List<Step>();
            steps.AddRange(Locks(s).Map(locked => new Step(locked, null, false)));
            if (holdS != null)
                steps.AddRange(Locks(holdS).Map(locked => new Step(locked, null, true)));
            return steps;
        }

        private IEnumerable<Tetris> Locks(Situation s)
        {
            return s.m_lockTable.m_allLock.Filter(t =>
            {
                switch (t.m_mino)
                {
                    case Mino.I: return t.m_orient != Orient.S;
                    case Mino.O: return t.m_orient == Orient.N;
                    default: return true;
                }
            });
        }

        private int m_junk;
        private Evaluator m_e;
        private Ticker m_searchTicker;
        private Ticker m_previewTicker;
        private Ticker m_nextTicker;

        /// <summary>
        /// Because of the Conditional attribute, calls to these methods are removed unless
        /// SEARCH_TICKER is defined, which leaves the tickers null.
        /// </summary>
        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void InitTicker()
        {
            m_searchTicker = new Ticker();
            m_previewTicker = new Ticker();
            m_nextTicker = new Ticker();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void SearchTickerStart()
        {
            m_searchTicker.Start();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void SearchTickerStop()
        {
            m_searchTicker.Stop();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void PreviewTickerStart()
        {
            m_previewTicker.Start();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void PreviewTickerStop()
        {
            m_previewTicker.Stop();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void NextTickerStart()
        {
            m_nextTicker.Start();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void NextTickerStop()
        {
            m_nextTicker.Stop();
        }

        [System.Diagnostics.Conditional("SEARCH_TICKER")]
        private void ShowTickResult()
        {
            UTools.P("s {0} p {1} n {2}", new object[] { m_searchTicker.Elapsed(), m_previewTicker.Elapsed(), m_nextTicker.Elapsed() });
        }
    }

    // 单步
    public class Step
    {
        public Step(Tetris locked, LList<Command> cs, bool hold)
        {
            m_locked = locked;
            m_cs = cs;
            m_hold = hold;
            m_nextS = null;
        }

        public Situation Forward(Situation s, int bias = 0)
        {
            // Works on a copy; with hold, the swap and the new lock table come before placing.
            Situation forwarded = s.Clone() as Situation;
            if (m_hold)
            {
                forwarded.Hold(null);
                forwarded.LockTable();
            }
            return ForwardNoHold(forwarded, bias);
        }


        public Situation ForwardNoHold(Situation s, int bias = 0)
        {
            Situation forwarded = s.Clone() as Situation;
            forwarded.m_tetris = m_locked.Clone() as Tetris;
            forwarded.m_tetris.m_pos.m_y += bias;
            // m_cs must hold at least one command; the last one's type sets the rotation and
            // wall-kick flags.
            Command.Type lastType = m_cs.Last().m_type;
            forwarded.m_rotatedLastMove = lastType == Command.Type.Rotate || lastType == Command.Type.RotateKicked;
            forwarded.m_wallKickedLastMove = lastType == Command.Type.RotateKicked;
            forwarded.Paste(BoardType.BIT);
            // Lines are counted and the attack computed before the full rows are cleared and the
            // next piece spawned.
            forwarded.m_line += forwarded.m_fullData.m_count;
            forwarded.Attack();
            forwarded.m_attack += forwarded.m_attacker.m_attack;
            forwarded.Clear(BoardType.BIT);
            forwarded.Next(null);
            return forwarded;
        }

        public Tetris m_locked;
        public LList<Command> m_cs;
        public bool m_hold;
        public Situation m_nextS;
        public int m_score;
    }

    // 策略
    public class Strategy
    {
        public Strategy(LList<Step> steps, int junk)
        {
            m_steps = steps;
            m_junk = junk;
        }

        public LList<Step> m_steps;
        /// <summary>
        /// Junk count when the strategy was made; Robot shifts its drop targets by the junk added
        /// since.
        /// </summary>
        public int m_junk;
    }
}
