/*
 * Keeps the same playfield as a 20x10 grid of Mino values, so each cell records which piece kind
 * fills it, with row 0 at the bottom. Its methods mirror the bit board: Paste writes the piece
 * kind into its cells and reports completed rows as FullData, and Cut resets those cells to
 * Mino.None. Valid tests bounds and overlap, Clear drops flagged rows, and Junk pushes garbage
 * rows in from the bottom.
 */
namespace TetrisModel
{
    using System;

    public class BoardMino : ICloneable
    {
        public const int SX = 10;
        public const int SY = 20;
        public Mino[,] m_minos;

        public BoardMino()
        {
            // New cells hold the enum's default value, the same value Array.Clear writes in Clear.
            this.m_minos = new Mino[SY, SX];
        }

        public void Clear(FullData fd)
        {
            if (fd.m_count != 0)
            {
                int length = 0;
                for (int i = 0; i != SY; i++)
                {
                    if (!fd.Full(i))
                    {
                        // Array.Copy addresses the 2D array in row-major order, so row i starts at
                        // flat index i*SX. Kept rows are packed down in their original order.
                        Array.Copy(this.m_minos, i * SX, this.m_minos, length * SX, SX);
                        length++;
                    }
                }
                // Rows from length up are reset to the enum default, as in a newly built board.
                Array.Clear(this.m_minos, length * SX, (SY - length) * SX);
            }
        }

        public object Clone()
        {
            BoardMino mino = new BoardMino();
            // 200 is SY times SX, the whole grid.
            Array.Copy(this.m_minos, mino.m_minos, 200);
            return mino;
        }

        public bool Empty()
        {
            for (int i = 0; i != SY; i++)
            {
                if (!this.Empty(i))
                {
                    return false;
                }
            }
            return true;
        }

        public bool Empty(int y)
        {
            for (int i = 0; i != SX; i++)
            {
                if (this.m_minos[y, i] != Mino.None)
                {
                    return false;
                }
            }
            return true;
        }

        public bool Empty(int y, int x)
        {
            return (this.m_minos[y, x] == Mino.None);
        }

        public bool Full(int y)
        {
            for (int i = 0; i != SX; i++)
            {
                if (this.m_minos[y, i] == Mino.None)
                {
                    return false;
                }
            }
            return true;
        }

        private FullData FullPasted(Tetris t)
        {
            FullData data = new FullData();
            Vec2 vec = t.VertRange();
            int y = t.m_pos.m_y;
            int top = Math.Min(y + vec.m_y + 1, SY);
            for (int i = y + vec.m_x; i != top; i++)
            {
                if (this.Full(i))
                {
                    data.Add(i);
                }
            }
            return data;
        }

        public int[] Heights()
        {
            int[] heights = new int[SX];
            for (int i = 0; i != SX; i++)
            {
                // Scans each column from the top down and stops at the first non-None cell. That
                // row index plus one is the height, and an empty column stays 0.
                for (int j = SY - 1; j >= 0; j--)
                {
                    if (this.m_minos[j, i] != Mino.None)
                    {
                        heights[i] = j + 1;
                        break;
                    }
                }
            }
            return heights;
        }

        public void Junk(int junk, HoleGenMethod method, Func<byte> holeGen)
        {
            // Shifts rows up by junk, starting at the top so each row is copied before it is
            // overwritten, and the top junk rows are lost.
            for (int i = (SY - junk) - 1; i >= 0; i--)
            {
                Array.Copy(this.m_minos, i * SX, this.m_minos, (i + junk) * SX, SX);
            }
            int index = junk - 1;
            switch (method)
            {
                case HoleGenMethod.GenPerAttack:
                    {
                        int hole = holeGen();
                        while (index >= 0)
                        {
                            for (int j = 0; j != SX; j++)
                            {
                                // Every cell except the hole column becomes Mino.Junk.
                                // GenPerAttack shares one hole across all new rows, and GenPerLine
                                // below draws one per row.
                                this.m_minos[index, j] = (j == hole) ? Mino.None : Mino.Junk;
                            }
                            index--;
                        }
                        break;
                    }
                case HoleGenMethod.GenPerLine:
                    {
                        int row = junk - 1;
                        while (row >= 0)
                        {
                            int hole = holeGen();
                            for (int k = 0; k != SX; k++)
                            {
                                this.m_minos[row, k] = (k == hole) ? Mino.None : Mino.Junk;
                            }
                            row--;
                        }
                        break;
                    }
            }
        }

        public FullData Paste(Tetris t)
        {
            // Cells at or above SY are skipped, so a piece sticking out of the top is pasted only
            // in part. The returned FullData covers just the rows the piece spans.
            foreach (Vec2 vec in t.MinoPos())
            {
                Vec2 vec2 = t.m_pos + vec;
                if (vec2.m_y < SY)
                {
                    this.m_minos[vec2.m_y, vec2.m_x] = t.m_mino;
                }
            }
            return this.FullPasted(t);
        }

        public void Cut(Tetris t)
        {
            foreach (Vec2 vec in t.MinoPos())
            {
                Vec2 vec2 = t.m_pos + vec;
                if (vec2.m_y < SY)
                {
                    this.m_minos[vec2.m_y, vec2.m_x] = Mino.None;
                }
            }
        }

        /// <summary>
        /// Checks the side walls first, then each cell: cells above the top are allowed, while
        /// cells below row 0 or on an occupied cell fail.
        /// </summary>
        public bool Valid(Tetris r)
        {
            Vec2 vec = r.HoriRange();
            if ((r.m_pos.m_x + vec.m_x) < 0)
            {
                return false;
            }
            if ((r.m_pos.m_x + vec.m_y) >= SX)
            {
                return false;
            }
            foreach (Vec2 vec2 in r.MinoPos())
            {
                Vec2 vec3 = r.m_pos + vec2;
                if (vec3.m_y >= SY)
                {
                    continue;
                }
                if (vec3.m_y < 0)
                {
                    return false;
                }
                if (this.m_minos[vec3.m_y, vec3.m_x] != Mino.None)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
