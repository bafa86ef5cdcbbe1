/*
 * Individual board quotas, each reading a QInfo and returning an integer that an evaluator weights
 * through FQ. LandingY, MoveX and OrientN read the locked piece, so they need preview info where
 * m_locked is set. Most of the others scan m_heights, the min/max column indexes or the bit rows
 * of the board. Attack and Line just pass QInfo counters through.
 */
using System;
using Common;


namespace TetrisModel.AI
{
    // 着地位置
    public class LandingY
    {
        public LandingY()
        {
        }

        public int Score(QInfo info)
        {
            Tetris t = info.m_locked;
            // The piece's y plus the x component of its VertRange.
            Vec2 r = t.VertRange();
            return t.m_pos.m_y + r.m_x;
        }
    }

    // X轴移动步数
    public class MoveX
    {
        public MoveX()
        {
        }

        public int Score(QInfo info)
        {
            Tetris t = info.m_locked;
            // Columns travelled from the StartPos position, in either direction.
            return Math.Abs(t.StartPos().m_x - t.m_pos.m_x);
        }
    }

    // 朝向
    public class OrientN
    {
        public OrientN()
        {
        }

        private static readonly int[] g_orientScore =
            { 2, 1, 0, 1
        };
        public int Score(QInfo info)
        {
            Tetris t = info.m_locked;
            // The orientation's integer value must lie in 0..3 to index this table.
            return g_orientScore[(int)t.m_orient];
        }
    }

    // 整地
    public class Flat
    {
        public Flat()
        {
        }

        public int Score(QInfo info)
        {
            int[] heights = info.m_heights;
            int collision = 0;
            // Counts neighbouring column pairs of equal height, e.g. heights 3,3,4,4 give 2.
            for (int i = 1; i != heights.Length; ++i)
            {
                if (heights[i - 1] == heights[i])
                    ++collision;
            }
            return collision;
        }
    }

    // 空洞
    public class Hole
    {
        public Hole()
        {
        }

        public int Score(QInfo info)
        {
            BoardBit board = info.m_boardBit;
            int[] heights = info.m_heights;
            int maxH = heights[info.m_maxHIndex];
            int holes = 0;
            uint mask = 0xFFFFF003u;
            // Walks rows from the highest filled row down. The mask starts as the fixed constant
            // and gains every filled bit of the rows already scanned, so a cell counts once it is
            // empty while its bit is set in the mask.
            for (int i = maxH - 1; i >= 0; --i)
            {
                uint row = board.m_bits[i] & mask;
                // row ^ mask keeps the mask bits that are empty in this row.
                holes += (int)Tools.BitCount(row ^ mask);
                mask |= board.m_bits[i];
            }
            return holes;
        }
    }

    // 空洞深度
    public class HoleDepth
    {
        public HoleDepth(int maxDepth)
        {
            m_maxDepth = maxDepth;
        }

        public int Score(QInfo info)
        {
            BoardBit board = info.m_boardBit;
            int[] heights = info.m_heights;
            int depths = 0;
            // For each column, scans down from its top block to the first empty cell. That cell's
            // depth is the filled cells above it, e.g. height 5 with row 2 empty gives 5-1-2 = 2.
            for (int j = 0; j != heights.Length; ++j)
            {
                for (int i = heights[j] - 1; i >= 0; --i)
                {
                    if (board.Empty(i, j))
                    {
                        int d = heights[j] - 1 - i;
                        // Depths over m_maxDepth add nothing rather than being capped; a column
                        // with no gap adds nothing either.
                        depths += d > m_maxDepth ? 0 : d;
                        break;
                    }
                }
            }
            return depths;
        }

        int m_maxDepth;
    }

    // T2洞
    public class T2Hole
    {
        public T2Hole()
        {
        }

        public int Score(QInfo info)
        {
            BoardBit board = info.m_boardBit;
            int[] heights = info.m_heights;
            int j = info.m_minHIndex;
            // The lowest column cannot be an edge column, and it must differ in height from both
            // neighbours.
            if (j == 0 || j == 9)
                return 0;
            if (heights[j - 1] == heights[j] ||
                heights[j + 1] == heights[j])
                return 0;
            // 洞比较两侧 较低一侧
            int jLeft = j - 1;
            int jRight = j + 1;
            if (heights[jLeft] > heights[jRight])
                Tools.Swap(ref jLeft, ref jRight);
            // i is the lower neighbour's height, its first free row; the check below keeps i + 1
            // inside the 20 rows.
            int i = heights[jLeft];
            if (i + 1 >= 20)
                return 0;
            if (!board.Empty(i, j - 1) || !board.Empty(i, j + 1))
                return 0;
            // 较高的一侧i + 1不能为空
            if (board.Empty(i + 1, jRight))
                return 0;
            // 洞行空间不够
            for (int k = 2; k != 4; ++k)
            {
                int kLeft = j - k;
                int kRight = j + k;
                if (kLeft >= 0 && board.Empty(i, kLeft))
                    return 0;
                if (kRight < 10 && board.Empty(i, kRight))
                    return 0;
            }
            // Row i - 1 must be filled for four columns on each side of j, wherever those columns
            // exist.
            for (int k = 1; k != 5; ++k)
            {
                int kLeft = j - k;
                int kRight = j + k;
                if (kLeft >= 0 && board.Empty(i - 1, kLeft))
                    return 0;
                if (kRight < 10 && board.Empty(i - 1, kRight))
                    return 0;
            }
            // Every condition held, so the board counts as one such hole.
            return 1;
        }
    }

    // 差值
    public class Difference
    {
        public Difference()
        {
        }

        public int Score(QInfo info)
        {
            int difference = 0;
            int prev = info.m_heights[0];
            // Assumes ten columns and sums absolute steps between neighbours, e.g. heights 2,5,5,1
            // give 3 + 0 + 4 = 7.
            for (int i = 1; i != 10; ++i)
            {
                difference += Math.Abs(info.m_heights[i] - prev);
                prev = info.m_heights[i];
            }
            return difference;
        }
    }


    // 4井洞
    public class Wide4Well
    {
        public Wide4Well()
        {
            m_hole = new Hole();
        }

        struct Pattern
        {
            public Pattern(byte mask, byte hole)
            {
                m_mask = mask;
                m_hole = hole;
            }

            public readonly byte m_mask;           // 4井模式
            public readonly byte m_hole;        // 洞数
        }
        /// <summary>
        /// Each entry pairs an 8-bit shape of the two bottom rows with the hole count that must
        /// come with it.
        /// </summary>
        private static Pattern[] g_ps = new Pattern[] { new Pattern(0x07, 0x0), new Pattern(0x0B, 0x0), new Pattern(0x13, 0x0), new Pattern(0x23, 0x0),
            new Pattern(0x83, 0x1), new Pattern(0x0D, 0x0), new Pattern(0x15, 0x0), new Pattern(0x19, 0x0), new Pattern(0x29, 0x1),
            new Pattern(0x49, 0x1), new Pattern(0x31, 0x1), new Pattern(0x91, 0x1), new Pattern(0x0E, 0x0), new Pattern(0x16, 0x1),
            new Pattern(0x86, 0x1), new Pattern(0x1A, 0x1), new Pattern(0x8A, 0x0), new Pattern(0x32, 0x1), new Pattern(0x92, 0x2),
            new Pattern(0x1C, 0x1), new Pattern(0x4C, 0x0), new Pattern(0x8C, 0x1), new Pattern(0x94, 0x2), new Pattern(0xC4, 0x1),
            new Pattern(0x38, 0x2), new Pattern(0x98, 0x1), new Pattern(0x68, 0x2), new Pattern(0xC8, 0x1),
        };

        public int Score(QInfo info)
        {
            for (int i = 0; i != 4; ++i)
            {
                // Only scores while the four leftmost columns are at most 2 high.
                if (info.m_heights[i] > 2)
                    return 0;
            }
            uint b1 = info.m_boardBit.m_bits[1];
            uint b0 = info.m_boardBit.m_bits[0];
            // Bits 2..5 of row 0 form the low nibble and bits 2..5 of row 1 the high nibble.
            byte top = (byte)((b0 >> 2 & 0xF) | ((b1 >> 2 & 0xF) << 4));
            for (int i = 0; i != g_ps.Length; ++i)
            {
                // A match needs both the shape and the Hole quota's count over the whole board.
                if (top == g_ps[i].m_mask && g_ps[i].m_hole == m_hole.Score(info))
                    return 1;
            }
            return 0;
        }

        Hole m_hole;
    }

    // X轴变换
    public class TransitionX
    {
        public TransitionX()
        {
        }

        public int Score(QInfo info)
        {
            BoardBit board = info.m_boardBit;
            int[] heights = info.m_heights;
            int maxH = heights[info.m_maxHIndex];
            int trans = 0;
            for (int i = 0; i < maxH; ++i)
            {
                uint row = board.m_bits[i];
                // (row << 1 | 1) ^ row sets each bit that differs from the bit below it, with bit
                // 0 compared against a set bit, so the count gives the filled/empty changes along
                // the row.
                trans += (int)Tools.BitCount((row << 1 | 1) ^ row);
            }
            return trans;
        }
    }

    // Y轴变换
    public class TransitionY
    {
        public TransitionY()
        {
        }

        public int Score(QInfo info)
        {
            BoardBit board = info.m_boardBit;
            int[] heights = info.m_heights;
            int maxH = heights[info.m_maxHIndex];
            int trans = 0;
            // Starting from all ones treats the space under row 0 as filled; the final XOR
            // compares the top scanned row with the fixed mask.
            uint prev = uint.MaxValue;
            for (int i = 0; i < maxH; ++i)
            {
                trans += (int)Tools.BitCount(prev ^ board.m_bits[i]);
                prev = board.m_bits[i];
            }
            trans += (int)Tools.BitCount(prev ^ 0xFFFFF003u);
            return trans;
        }
    }

    // 攻击量
    public class Attack
    {
        public Attack()
        {
        }

        public int Score(QInfo info)
        {
            return info.m_attack;
        }
    }

    // 消除行数
    public class Line
    {
        public Line()
        {
        }

        public int Score(QInfo info)
        {
            return info.m_line;
        }
    }
}
