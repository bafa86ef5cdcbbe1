namespace TetrisModel
{
    using System;

    public class BoardBit : ICloneable
    {
        public const int SX = 10;
        public const int SY = 20;
        public const uint EMPTY = 0xfffff003;
        public const uint FULL = uint.MaxValue;
        public uint[] m_bits;

        public BoardBit()
        {
            this.m_bits = new uint[20];
            this.Fill(0, 20, 0xfffff003);
        }

        public void Clear(FullData fd)
        {
            if (fd.m_count != 0)
            {
                int length = 0;
                int num2 = 0;
                while (num2 != 20)
                {
                    if (!fd.Full(num2))
                    {
                        this.m_bits[length] = this.m_bits[num2];
                        length++;
                    }
                    num2++;
                }
                this.Fill(length, 20, 0xfffff003);
            }
        }

        public object Clone()
        {
            BoardBit num = new BoardBit();
            Array.Copy(this.m_bits, num.m_bits, 20);
            return num;
        }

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
            return Array.TrueForAll<uint>(this.m_bits, bit => bit == 0xfffff003);
        }

        public bool Empty(int y)
        {
            return (this.m_bits[y] == 0xfffff003);
        }

        public bool Empty(int y, int x)
        {
            return ((this.m_bits[y] & ((uint) 1 << (x + 2))) == 0);
        }

        public bool Full(int y)
        {
            return (this.m_bits[y] == uint.MaxValue);
        }

        private void FillTetris(Tetris t, Func<uint, uint, uint> filler)
        {
            uint raw = t.Bit();
            int px = t.m_pos.m_x;
            int y = t.m_pos.m_y;
            Vec2 vec = t.VertRange();
            for (int i = vec.m_x; i <= vec.m_y; i++)
            {
                int num5 = y + i;
                if (num5 < 20)
                {
                    uint bit = this.Extend(raw, i, px);
                    this.m_bits[num5] = filler(this.m_bits[num5], bit);
                }
            }
        }

        private FullData FullPasted(Tetris t)
        {
            FullData data = new FullData();
            Vec2 vec = t.VertRange();
            int y = t.m_pos.m_y;
            int num2 = Math.Min(y + vec.m_y + 1, 20);
            for (int i = y + vec.m_x; i != num2; i++)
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
            int[] numArray = new int[10];
            uint num = 0xfffff003;
            for (int i = 0x13; i >= 0; i--)
            {
                uint num3 = this.m_bits[i] & ~num;
                if (num3 != 0)
                {
                    for (int j = 0; j != 10; j++)
                    {
                        if ((num3 & ((uint) 1 << (j + 2))) != 0)
                        {
                            numArray[j] = i + 1;
                        }
                    }
                }
                num |= this.m_bits[i];
            }
            return numArray;
        }

        public void Junk(int junk, HoleGenMethod method, Func<byte> holeGen)
        {
            for (int i = (20 - junk) - 1; i >= 0; i--)
            {
                this.m_bits[i + junk] = this.m_bits[i];
            }
            switch (method)
            {
                case HoleGenMethod.GenPerAttack:
                    {
                        int num2 = holeGen();
                        for (int k = junk - 1; k >= 0; k--)
                        {
                            this.m_bits[k] = ~((uint) 1 << (num2 + 2));
                        }
                        break;
                    }
                case HoleGenMethod.GenPerLine:
                    {
                        int num3 = junk - 1;
                        while (num3 >= 0)
                        {
                            int num4 = holeGen();
                            this.m_bits[num3] = ~((uint) 1 << (num4 + 2));
                            num3--;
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
            int num = t.m_pos.m_x;
            int num2 = t.m_pos.m_y;
            Vec2 vec = t.HoriRange();
            if ((num + vec.m_x) < 0)
            {
                return false;
            }
            if ((num + vec.m_y) >= 10)
            {
                return false;
            }
            Vec2 vec2 = t.VertRange();
            uint raw = t.Bit();
            for (int i = vec2.m_x; i <= vec2.m_y; i++)
            {
                int num4 = num2 + i;
                if (num4 >= 20)
                {
                    continue;
                }
                if (num4 < 0)
                {
                    return false;
                }
                uint num5 = this.Extend(raw, i, num);
                if ((this.m_bits[num4] & num5) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
