/*
 * Runs the robot's move search and holds the plan it produces. Search cancels any search still
 * running through the shared cancel token and clears St. It then takes one of three paths: a
 * synchronous search, a background search, or a future search that reuses the tail saved last
 * time. Results are split so that the first m_keepSteps steps become St and the rest become
 * FutureSt. In future mode the saved tail's head becomes St at once, while a background task
 * replays those steps and searches from the resulting situation to refill FutureSt.
 */
using System;

namespace TetrisModel.AI
{
    class Brain
    {
        public Brain(RobotConfig config)
        {
            m_keepSteps = config.m_keepSteps;
            m_searchAsync = config.m_searchAsync;
            m_searchFutureAsync = config.m_searchFutureAsync;
            m_evaluatorType = config.m_evaluatorType;
        }

        public Strategy St { get; set; }
        public Strategy FutureSt { get; set; }

        /// <summary>
        /// Cancels any running task and drops both plans, so nothing from the old game is played or
        /// reused.
        /// </summary>
        public void Reset()
        {
            if (m_ct != null) { m_ct.Cancel(); }
            St = null;
            FutureSt = null;
        }

        public void Search(Model model)
        {
            m_model = model;

            // 現在行っているシミュレートを中断
            if (m_ct != null) { m_ct.Cancel(); }
            // Each Search gets a new token. Every task this call starts runs under it, so the next
            // Search or Reset can cancel them all together.
            m_ct = new Common.CancelToken();

            St = null;

            // search rest.
            if (m_searchFutureAsync)
            {
                SearchFutureAsync();
            }
            else if (m_searchAsync)
            {
                SearchAsync();
            }
            else
            {
                SearchSync();
            }
        }

        /// <summary>
        /// Splits the step list by m_keepSteps. Both parts keep the original junk count. A null
        /// strategy passes null steps to Split, and any part that comes back null gives a null
        /// Strategy.
        /// </summary>
        void SplitStrategy(Strategy st, out Strategy head, out Strategy tail)
        {
            Common.LList<Step> ss = null;
            Common.LList<Step> sss = null;

            Common.LList<Step>.Split(st == null ? null : st.m_steps, m_keepSteps, out ss, out sss);

            head = ss == null ? null : new Strategy(ss, st.m_junk);
            tail = sss == null ? null : new Strategy(sss, st.m_junk);
        }

        void SearchSync()
        {
            var s = m_model.m_situation;

            var et = m_evaluatorType;
            var sr = new Searcher(et, m_model.m_junk);
            // The synchronous path sets St only. The tail is dropped and FutureSt stays as it was.
            var st = sr.Search(s, 0);

            Strategy head, tail;
            SplitStrategy(st, out head, out tail);
            St = head;
        }

        Common.Task SearchTask(EvaluatorType et, int junk, Situation s)
        {
            var sr = new Searcher(et, junk);
            return Common.TT.Bind(
                sr.SearchAsync(s, 0),
                (Strategy st) =>
                {
                    Strategy head, tail;
                    SplitStrategy(st, out head, out tail);
                    St = head;
                    FutureSt = tail;
                });
        }

        void SearchAsync()
        {
            // Searches a locked clone, so the background task works on a snapshot and not on the
            // live model situation.
            var s = m_model.m_situation.Clone() as Situation;
            s.LockTable();

            SearchTask(m_evaluatorType, m_model.m_junk, s).Run(m_ct);
        }

        Common.Task SearchFutureTask(EvaluatorType et, int junk, Situation s, Strategy forwards)
        {
            return new Common.ActionTask(ctx =>
            {
                // 積む分先に進めておく
                // ブレ防止
                foreach (var step in forwards.m_steps)
                {
                    // Replays each kept step, passing the change in junk since the plan was made
                    // (current junk minus the plan's junk).
                    s = step.Forward(s, junk - forwards.m_junk);
                }
                s.LockTable();

                var sr = new Searcher(et, junk);
                return Common.TT.Bind(
                    sr.Search(s, 0),
                    (Strategy st) =>
                    {
                        FutureSt = st;
                    });
            });
        }

        void SearchFutureAsync()
        {
            var s = m_model.m_situation.Clone() as Situation;
            s.LockTable();

            // When a tail was saved by the last search, its head is played right away. The next
            // search then runs ahead from where those steps will leave the board.
            if (FutureSt != null)
            {
                Strategy head, tail;
                SplitStrategy(FutureSt, out head, out tail);
                St = new Strategy(head.m_steps, head.m_junk);

                // Cleared before the task starts, so a cancelled task leaves no old tail behind
                // for the next Search.
                FutureSt = null;
                SearchFutureTask(m_evaluatorType, m_model.m_junk, s, head).Run(m_ct);
            }
            else
            {
                FutureSt = null;
                SearchTask(m_evaluatorType, m_model.m_junk, s).Run(m_ct);
            }
        }

        // キープする手数
        int m_keepSteps;

        // 非同期フラグ
        bool m_searchAsync;
        bool m_searchFutureAsync;

        // 評価関数
        EvaluatorType m_evaluatorType;

        /// <summary>
        /// Token shared by every task started from the latest Search.
        /// </summary>
        Common.CancelToken m_ct;
        Model m_model;
    }
}
