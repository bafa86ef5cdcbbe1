/*
 * Scores one piece placement for attack: Calculate reads a Situation's cleared-line data, current
 * piece and board, updates the back-to-back, combo, all-clear and attack-type fields on this
 * instance, and then sums table lookups into m_attack. B2B and Combo build on the values left by
 * the previous call, so one Attacker has to see every placement in order. Clone copies that
 * running state so it can be carried forward separately.
 */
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
        /// <summary>
        /// Indexed by the integer value of m_attackType, and Attack adds the entry to the total.
        /// </summary>
        public static int[] g_scoreTable = new int[] { 0, 0, 1, 2, 4, 5, 1, 2, 2, 3, 4, 5, 6, 8 };
        /// <summary>
        /// Indexed by the combo count. Counts past the last index (10) use g_comboOverflow instead,
        /// e.g. combo 3 adds 1 and combo 12 adds 5.
        /// </summary>
        public static int[] g_comboTable = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 4 };
        public static int g_comboOverflow = 5;
        public static int g_allClearScore = 6;
        /// <summary>
        /// Offsets from the piece position to the four corners of a 3x3 box, checked by
        /// TSpinAttack.
        /// </summary>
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
            // A completely filled row counts here as well as an empty one, so only partly filled
            // rows prevent an all-clear.
            for (int i = 0; i != BoardBit.SY; i++)
            {
                uint bits = s.m_boardBit.m_bits[i];
                if ((bits != BoardBit.FULL) && (bits != BoardBit.EMPTY))
                {
                    return false;
                }
            }
            return true;
        }

        private int Attack()
        {
            int attack = 0;
            attack += g_scoreTable[(int) this.m_attackType];
            attack += this.m_allClear ? g_allClearScore : 0;
            return (attack + ((this.m_combo >= g_comboTable.Length) ? g_comboOverflow : g_comboTable[this.m_combo]));
        }

        /// <summary>
        /// A tetris or T-spin raises the streak by one even when no line was cleared, because
        /// TSpinAttack ignores the line count. A placement clearing nothing keeps the streak, and
        /// any other clear resets it to 0.
        /// </summary>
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
            // Order matters: Combo reads the previous m_combo, ParseAttackType reads the m_b2b
            // just computed, and Attack reads all the updated fields.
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
            // Each consecutive placement that clears at least one line adds one, and a placement
            // clearing none resets the chain, e.g. three clearing placements in a row give 1, 2,
            // 3.
            return ((s.m_fullData.m_count != 0) ? (this.m_combo + 1) : 0);
        }

        private AttackType ParseAttackType(Situation s, bool tetrisAttack, bool tspinAttack)
        {
            AttackType attackType = AttackType.None;
            if (tetrisAttack)
            {
                attackType = AttackType.Tetris;
            }
            // The cleared-line count picks the type, and a T-spin single becomes the mini variant
            // when the last move used a wall kick. Any other count keeps the value set above.
            switch (s.m_fullData.m_count)
            {
                case 1:
                    if (!tspinAttack)
                    {
                        attackType = AttackType.Single;
                        break;
                    }
                    attackType = s.m_wallKickedLastMove ? AttackType.MiniTSpinSingle : AttackType.TSpinSingle;
                    break;

                case 2:
                    attackType = tspinAttack ? AttackType.TSpinDouble : AttackType.Double;
                    break;

                case 3:
                    attackType = tspinAttack ? AttackType.TSpinTriple : AttackType.Triple;
                    break;
            }
            // A streak of two or more, after this placement's update, moves the type to the next
            // AttackType member, so the enum's order decides which type that is.
            if (this.m_b2b > 1)
            {
                attackType++;
            }
            return attackType;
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
            // A corner counts if it lies off the board or its cell is occupied, and three or more
            // of the four make it a T-spin.
            int corners = 0;
            for (int i = 0; i != g_tcorner.Length; i++)
            {
                Vec2 corner = s.m_tetris.m_pos + g_tcorner[i];
                if ((((corner.m_x < 0) || (corner.m_y < 0)) || ((BoardBit.SX <= corner.m_x) || (BoardBit.SY <= corner.m_y))) || !s.m_boardBit.Empty(corner.m_y, corner.m_x))
                {
                    corners++;
                }
            }
            return (corners >= 3);
        }
    }
}
