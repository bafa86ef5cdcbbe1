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
            this.m_minos = new Mino[20, 10];
        }

        public void Clear(FullData fd)
        {
            if (fd.m_count != 0)
            {
                int length = 0;
                for (int i = 0; i != 20; i++)
                {
                    if (!fd.Full(i))
                    {
                        Array.Copy(this.m_minos, i * 10, this.m_minos, length * 10, 10);
                        length++;
                    }
                }
                Array.Clear(this.m_minos, length * 10, (20 - length) * 10);
            }
        }

        public object Clone()
        {
            BoardMino mino = new BoardMino();
            Array.Copy(this.m_minos, mino.m_minos, 200);
            return mino;
        }

        public bool Empty()
        {
            for (int i = 0; i != 20; i++)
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
            for (int i = 0; i != 10; i++)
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
            for (int i = 0; i != 10; i++)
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
            for (int i = 0; i != 10; i++)
            {
                for (int j = 0x13; j >= 0; j--)
                {
                    if (this.m_minos[j, i] != Mino.None)
                    {
                        numArray[i] = j + 1;
                        break;
                    }
                }
            }
            return numArray;
        }

        public void Junk(int junk, HoleGenMethod method, Func<byte> holeGen)
        {
            for (int i = (20 - junk) - 1; i >= 0; i--)
            {
                Array.Copy(this.m_minos, i * 10, this.m_minos, (i + junk) * 10, 10);
            }
            int index = junk - 1;
            switch (method)
            {
                case HoleGenMethod.GenPerAttack:
                    {
                        int num3 = holeGen();
                        while (index >= 0)
                        {
                            for (int j = 0; j != 10; j++)
                            {
                                this.m_minos[index, j] = (j == num3) ? Mino.None : Mino.Junk;
                            }
                            index--;
                        }
                        break;
                    }
                case HoleGenMethod.GenPerLine:
                    {
                        int num4 = junk - 1;
                        while (num4 >= 0)
                        {
                            int num5 = holeGen();
                            for (int k = 0; k != 10; k++)
                            {
                                this.m_minos[num4, k] = (k == num5) ? Mino.None : Mino.Junk;
                            }
                            num4--;
                        }
                        break;
                    }
            }
        }

        public FullData Paste(Tetris t)
        {
            foreach (Vec2 vec in t.MinoPos())
            {
                Vec2 vec2 = t.m_pos + vec;
                if (vec2.m_y < 20)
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
                if (vec2.m_y < 20)
                {
                    this.m_minos[vec2.m_y, vec2.m_x] = Mino.None;
                }
            }
        }

        public bool Valid(Tetris r)
        {
            Vec2 vec = r.HoriRange();
            if ((r.m_pos.m_x + vec.m_x) < 0)
            {
                return false;
            }
            if ((r.m_pos.m_x + vec.m_y) >= 10)
            {
                return false;
            }
            Vec2[] vecArray = r.MinoPos();
            foreach (Vec2 vec2 in vecArray)
            {
                Vec2 vec3 = r.m_pos + vec2;
                if (vec3.m_y >= 20)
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
