/*
 * Finds a sequence of inputs that moves a piece from its start state to a chosen target. Commander
 * searches backward from the target. Each step lists predecessor states by undoing a drop, a
 * horizontal move or a rotation, and every candidate is checked against the situation's lock
 * table. Recursion stops on reaching the start piece or the depth limit from LevelConfig. Each
 * found command is consed onto the list as the search moves backward, so the returned list starts
 * with the command applied first from the start. Search returns null when no path fits within the
 * depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace TetrisModel.AI
{
    /// <summary>
    /// One input step: its kind, and the piece state it is applied from.
    /// </summary>
    public class Command
    {
        public enum Type
        {
            None,
            Drop,
            Hori,
            Rotate,
            RotateKicked,
        }

        public Command(Type type, Tetris from)
        {
            m_type = type;
            m_from = from;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", m_type, m_from);
        }

        public Type m_type;
        public Tetris m_from;
    }

    public class Commander
    {
        int m_depth;
        Situation m_s;
        Tetris m_from;
        LList<Command> m_cs;

        public Commander(LevelConfig sc)
        {
            m_depth = sc.m_commanderDepth;
        }

        /// <summary>
        /// The situation, start piece and result are kept in fields, so one Commander runs one
        /// search at a time.
        /// </summary>
        public LList<Command> Search(Situation s, Tetris from, Tetris to)
        {
            m_s = s;
            m_from = from;
            m_cs = null;
            SearchIter(Command.Type.None, to, null, 0);

            return m_cs;
        }

        void SearchIter(Command.Type prev, Tetris to, LList<Command> remain, int depth)
        {
            // Reached the start. remain is already ordered from the start toward the target.
            if (m_from == to)
            {
                m_cs = remain;
                return;
            }

            // m_depth comes from m_commanderDepth, which is 4 for every BasicEvaluator preset.
            if (depth == m_depth) { return; }

            // 何かしらコマンドを発行する
            foreach (var c in SearchCommand(prev, to))
            {
                SearchIter(c.m_type, c.m_from, LList<Command>.Cons(c, remain), depth + 1);
                // Depth-first search: the first path found is kept, which is not necessarily the
                // shortest.
                if (m_cs != null) { break; }
            }
        }

        IEnumerable<Command> SearchCommand(Command.Type prev, Tetris to)
        {
            // The same move type is never repeated twice in a row, because each generator already
            // lists every distance in one step. Rotations have no such limit.
            if (prev != Command.Type.Drop)
            {
                foreach (var c in SearchDrop(to)) { yield return c; }
            }
            if (prev != Command.Type.Hori)
            {
                foreach (var c in SearchHori(to)) { yield return c; }
            }
            
            foreach (var c in SearchRotate(to)) { yield return c; }
        }
        
        /// <summary>
        /// Predecessors for a drop are the same piece in rows from one above the target up to the
        /// start row. The list stops at the first blocked row and is reversed so the start row is
        /// tried first.
        /// </summary>
        IEnumerable<Command> SearchDrop(Tetris to)
        {
            var rc = new List<Command>();
            var c = to.Clone() as Tetris;
            var start = to.StartPos().m_y;
            for (var y = to.m_pos.m_y + 1; y <= start; ++y)
            {
                c.m_pos.m_y = y;
                if (m_s.m_lockTable.Valid(c))
                {
                    rc.Add(new Command(Command.Type.Drop, c.Clone() as Tetris));
                }
                else
                {
                    break;
                }
            }
            rc.Reverse();
            return rc;
        }
        
        IEnumerable<Command> SearchHori(Tetris to)
        {
            // If the start and target columns match, no horizontal step is needed.
            if (m_from.m_pos.m_x == to.m_pos.m_x)
            {
                yield break;
            }

            List<Command> cs = new List<Command>();
            var from = to.Clone() as Tetris;
            // The HoriRange components are offsets added to x. The left scan stops when x + m_x
            // would go below 0, and the right scan stops when x + m_y would pass 10.
            var hr = from.HoriRange();
            {
                for (var x = to.m_pos.m_x - 1; (x + hr.m_x) >= 0; --x)
                {
                    from.m_pos.m_x = x;
                    if (m_s.m_lockTable.Valid(from))
                    {
                        cs.Add(new Command(Command.Type.Hori, from.Clone() as Tetris));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            {
                for (var x = to.m_pos.m_x + 1; (x + hr.m_y) <= 10; ++x)
                {
                    from.m_pos.m_x = x;
                    if (m_s.m_lockTable.Valid(from))
                    {
                        cs.Add(new Command(Command.Type.Hori, from.Clone() as Tetris));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Candidates are ordered by distance from the start column. For example, with start x
            // 4 and candidates 2, 3 and 6, column 3 (distance 1) comes first.
            cs.Sort((Command a, Command b) => Math.Abs(a.m_from.m_pos.m_x - m_from.m_pos.m_x) - Math.Abs(b.m_from.m_pos.m_x - m_from.m_pos.m_x));
            foreach (var c in cs)
            {
                yield return c;
            }
        }

        IEnumerable<Command> SearchRotate(Tetris to)
        {
            var rc = new List<Command>();
            // The orientation difference decides which undo to try first. A difference of -1 or 3
            // tries the clockwise undo (1) first, and other differences try the anticlockwise undo
            // (0) first. The around rotation (2) is not requested here.
            switch (to.m_orient - m_from.m_orient)
            {
                case -3:
                case -2:
                case 0:
                case 1:
                case 2:
                    rc.AddRange(RotateCommand(0, to));
                    rc.AddRange(RotateCommand(1, to));
                    break;
                case -1:
                case 3:
                    rc.AddRange(RotateCommand(1, to));
                    rc.AddRange(RotateCommand(0, to));
                    break;
            }
            return rc;
        }

        IEnumerable<Command> RotateCommand(int rotation, Tetris to)
        {
            Tetris[] froms = null;
            Vec2[] wallKick = null;
            switch (rotation)
            {
                case 0:
                    froms = to.ReverseAntiClockWise();
                    wallKick = to.ReverseWallkickAntiClockWise();
                    break;
                case 1:
                    froms = to.ReverseClockWise();
                    wallKick = to.ReverseWallkickClockWise();
                    break;
                case 2:
                    froms = to.ReverseAround();
                    wallKick = to.ReverseWallkickAround();
                    break;
            }

            // Each candidate predecessor i pairs with kick offset i.
            for (var i = 0; i != froms.Length; ++i)
            {
                var from = froms[i];

                if (!m_s.m_lockTable.Valid(from))
                {
                    continue;
                }

                var index = Array.FindIndex(wallKick, (Vec2 w) =>
                {
                    var test = to.Clone() as Tetris;
                    test.m_pos = from.m_pos + w;
                    return m_s.m_lockTable.Valid(test);
                });

                // The rotation counts only if the first kick that fits from this predecessor is
                // exactly kick i, so real kick order would land on the target. For example, if
                // kick 0 already fits, predecessor 2 is rejected. Index 0 is a plain rotate, and
                // any other index is a kicked rotate.
                if (index == i)
                {
                    var t = index == 0 ? Command.Type.Rotate : Command.Type.RotateKicked;
                    yield return new Command(t, from);
                }
            }
        }
    }
}
