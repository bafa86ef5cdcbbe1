/*
 * Keeps the playfield as one 32-bit mask per row, with row 0 at the bottom and column x at bit
 * x+2. Pieces become per-row masks through Extend and are then ORed in by Paste, removed by Cut,
 * or tested for overlap by Valid. Paste returns a FullData of completed rows, which Clear uses to
 * drop those rows and refill the top with EMPTY.
 */
namespace TetrisModel
{
    using System;

    public class BoardBit : ICloneable
    {
        public const int SX = 10;
        public const int SY = 20;
        /// <summary>
        /// Column bits 2..11 are clear and the other bits are set, acting as walls, so a row with
        /// all ten columns filled equals FULL. Empty(y, x) and Extend rely on this x+2 layout.
        /// </summary>
        public const uint EMPTY = 0xfffff003;
        public const uint FULL = uint.MaxValue;
        public uint[] m_bits;

        public BoardBit()
        {
            this.m_bits = new uint[SY];
            this.Fill(0, SY, EMPTY);
        }

        public void Clear(FullData fd)
        {
            if (fd.m_count != 0)
            {
                // Copies each row not flagged in fd down to the next free index, keeping order.
                // E.g. with rows 0 and 2 flagged, row 1 moves to 0 and row 3 moves to 1, and the
                // top two rows become EMPTY.
                int length = 0;
                int y = 0;
                while (y != SY)
                {
                    if (!fd.Full(y))
                    {
                        this.m_bits[length] = this.m_bits[y];
                        length++;
                    }
                    y++;
                }
                this.Fill(length, SY, EMPTY);
            }
        }

        public object Clone()
        {
            BoardBit board = new BoardBit();
            // Copies all SY rows into the new board's own array.
            Array.Copy(this.m_bits, board.m_bits, SY);
            return board;
        }

        /// <summary>
        /// Takes the 4-bit slice for piece row dy from the packed shape and shifts it to the
        /// piece's column, e.g. dy=1 with slice 0110 and px=3 gives 0110 shifted left by 5.
        /// </summary>
        private uint Extend(uint raw, int dy, int px)
        {
            return (((raw >> (dy * 4)) & 15) << (px + 2));
        }

        public void Fill(int lower, int upper, uint bit)
        {
            for (int i = lower; i != upper; i++)
            {
                this.m_bits[i] = bit;
            }
        }

        public bool Empty()
        {
            return Array.TrueForAll<uint>(this.m_bits, bit => bit == EMPTY);
        }

        public bool Empty(int y)
        {
            return (this.m_bits[y] == EMPTY);
        }

        public bool Empty(int y, int x)
        {
            return ((this.m_bits[y] & (1u << (x + 2))) == 0);
        }

        public bool Full(int y)
        {
            return (this.m_bits[y] == FULL);
        }

        /// <summary>
        /// Applies filler to each board row the piece spans and skips rows at or above SY, so a
        /// piece partly above the top is handled. Paste and Cut differ only in the filler.
        /// </summary>
        private void FillTetris(Tetris t, Func<uint, uint, uint> filler)
        {
            uint raw = t.Bit();
            int px = t.m_pos.m_x;
            int y = t.m_pos.m_y;
            Vec2 vec = t.VertRange();
            for (int i = vec.m_x; i <= vec.m_y; i++)
            {
                int row = y + i;
                if (row < SY)
                {
                    uint bit = this.Extend(raw, i, px);
                    this.m_bits[row] = filler(this.m_bits[row], bit);
                }
            }
        }

        private FullData FullPasted(Tetris t)
        {
            FullData data = new FullData();
            Vec2 vec = t.VertRange();
            int y = t.m_pos.m_y;
            // Only the rows the piece spans, capped at the top row, can have become full, so only
            // those are scanned.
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
            // Starting with EMPTY masks out the wall bits. As rows are scanned downward, above
            // collects every filled bit seen so far, so tops holds only cells with nothing filled
            // above them in their column.
            uint above = EMPTY;
            for (int i = SY - 1; i >= 0; i--)
            {
                uint tops = this.m_bits[i] & ~above;
                if (tops != 0)
                {
                    for (int j = 0; j != SX; j++)
                    {
                        if ((tops & (1u << (j + 2))) != 0)
                        {
                            // Height is one more than the row index of the topmost filled cell,
                            // and a column with no filled cell keeps 0.
                            heights[j] = i + 1;
                        }
                    }
                }
                above |= this.m_bits[i];
            }
            return heights;
        }

        public void Junk(int junk, HoleGenMethod method, Func<byte> holeGen)
        {
            // Rows are moved up by junk from the top down, so no source row is overwritten before
            // it is copied, and the top junk rows are dropped.
            for (int i = (SY - junk) - 1; i >= 0; i--)
            {
                this.m_bits[i + junk] = this.m_bits[i];
            }
            switch (method)
            {
                case HoleGenMethod.GenPerAttack:
                    {
                        int hole = holeGen();
                        for (int k = junk - 1; k >= 0; k--)
                        {
                            // Each new bottom row has every bit set except the hole column, so the
                            // walls stay set. GenPerAttack reuses one hole for all rows, while
                            // GenPerLine draws a new one per row.
                            this.m_bits[k] = ~(1u << (hole + 2));
                        }
                        break;
                    }
                case HoleGenMethod.GenPerLine:
                    {
                        int k = junk - 1;
                        while (k >= 0)
                        {
                            int hole = holeGen();
                            this.m_bits[k] = ~(1u << (hole + 2));
                            k--;
                        }
                        break;
                    }
            }
        }

        public FullData Paste(Tetris t)
        {
            this.FillTetris(t, (orig, bit) => orig | bit);
            return this.FullPasted(t);
        }

        public void Cut(Tetris t)
        {
            this.FillTetris(t, (orig, bit) => orig & ~bit);
        }

        public bool Valid(Tetris t)
        {
            int x = t.m_pos.m_x;
            int y = t.m_pos.m_y;
            Vec2 vec = t.HoriRange();
            // The horizontal range is checked against the side walls before any row is tested.
            // After that, rows above the top are allowed, rows below 0 fail, and any overlap with
            // a set bit fails.
            if ((x + vec.m_x) < 0)
            {
                return false;
            }
            if ((x + vec.m_y) >= SX)
            {
                return false;
            }
            Vec2 vec2 = t.VertRange();
            uint raw = t.Bit();
            for (int i = vec2.m_x; i <= vec2.m_y; i++)
            {
                int row = y + i;
                if (row >= SY)
                {
                    continue;
                }
                if (row < 0)
                {
                    return false;
                }
                uint bit = this.Extend(raw, i, x);
                if ((this.m_bits[row] & bit) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
