namespace TetrisModel
{
    /// <summary>
    /// Records which rows are full: bit y of m_mask marks row y and m_count says how many. Add on a
    /// row already set still increments m_count.
    /// </summary>
    public struct FullData
    {
        public int m_mask;
        public int m_count;

        public void Add(int y)
        {
            this.m_mask |= 1 << y;
            this.m_count++;
        }

        public void Remove(int y)
        {
            this.m_mask &= ~(1 << y);
            this.m_count--;
        }

        public bool Full(int y)
        {
            return ((this.m_mask & (1 << y)) != 0);
        }
    }
}
