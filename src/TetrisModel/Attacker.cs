namespace TetrisModel
{
    using System;

    public class Attacker : ICloneable
    {
        public bool m_allClear;
        public int m_b2b;
        public int m_combo;
        public AttackType m_attackType;
        public int m_attack;
        public static int[] g_scoreTable = new int[] { 0, 0, 1, 2, 4, 5, 1, 2, 2, 3, 4, 5, 6, 8 };
        public static int[] g_comboTable = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 4 };
        public static int g_comboOverflow = 5;
        public static int g_allClearScore = 6;
        public static Vec2[] g_tcorner = new Vec2[] { new Vec2(0, 0), new Vec2(2, 0), new Vec2(0, 2), new Vec2(2, 2) };

        public Attacker()
        {
            this.m_allClear = false;
            this.m_b2b = 0;
            this.m_combo = 0;
            this.m_attackType = AttackType.None;
            this.m_attack = 0;
        }

        private bool AllClearAttack(Situation s)
        {
            for (int i = 0; i != 20; i++)
            {
                uint num2 = s.m_boardBit.m_bits[i];
                if ((num2 != uint.MaxValue) && (num2 != 0xfffff003))
                {
                    return false;
                }
            }
            return true;
        }

        private int Attack()
        {
            int num = 0;
            num += g_scoreTable[(int) this.m_attackType];
            num += this.m_allClear ? g_allClearScore : 0;
            return (num + ((this.m_combo >= g_comboTable.Length) ? g_comboOverflow : g_comboTable[this.m_combo]));
        }

        private int B2B(Situation s, bool tetrisAttack, bool tspinAttack)
        {
            if (tetrisAttack | tspinAttack)
            {
                return (this.m_b2b + 1);
            }
            if (s.m_fullData.m_count == 0)
            {
                return this.m_b2b;
            }
            return 0;
        }

        public void Calculate(Situation s)
        {
            bool tetrisAttack = this.TetrisAttack(s);
            bool tspinAttack = this.TSpinAttack(s);
            this.m_allClear = this.AllClearAttack(s);
            this.m_b2b = this.B2B(s, tetrisAttack, tspinAttack);
            this.m_combo = this.Combo(s);
            this.m_attackType = this.ParseAttackType(s, tetrisAttack, tspinAttack);
            this.m_attack = this.Attack();
        }

        public object Clone()
        {
            return new Attacker { m_allClear = this.m_allClear, m_b2b = this.m_b2b, m_combo = this.m_combo, m_attackType = this.m_attackType, m_attack = this.m_attack };
        }

        private int Combo(Situation s)
        {
            return ((s.m_fullData.m_count != 0) ? (this.m_combo + 1) : 0);
        }

        private AttackType ParseAttackType(Situation s, bool tetrisAttack, bool tspinAttack)
        {
            AttackType none = AttackType.None;
            if (tetrisAttack)
            {
                none = AttackType.Tetris;
            }
            switch (s.m_fullData.m_count)
            {
                case 1:
                    if (!tspinAttack)
                    {
                        none = AttackType.Single;
                        break;
                    }
                    none = s.m_wallKickedLastMove ? AttackType.MiniTSpinSingle : AttackType.Tsinglespin;
                    break;

                case 2:
                    none = tspinAttack ? AttackType.Dublespin : AttackType.Double;
                    break;

                case 3:
                    none = tspinAttack ? AttackType.Trilespin : AttackType.Triple;
                    break;
            }
            if (this.m_b2b > 1)
            {
                none++;
            }
            return none;
        }

        private bool TetrisAttack(Situation s)
        {
            return (s.m_fullData.m_count == 4);
        }

        private bool TSpinAttack(Situation s)
        {
            if ((s.m_tetris.m_mino != Mino.T) || !s.m_rotatedLastMove)
            {
                return false;
            }
            int num = 0;
            for (int i = 0; i != g_tcorner.Length; i++)
            {
                Vec2 vec = s.m_tetris.m_pos + g_tcorner[i];
                if ((((vec.m_x < 0) || (vec.m_y < 0)) || ((10 <= vec.m_x) || (20 <= vec.m_y))) || !s.m_boardBit.Empty(vec.m_y, vec.m_x))
                {
                    num++;
                }
            }
            return (num >= 3);
        }
    }
}
