/*
 * Default junk settings for Dig: batch bounds of 2 and 3 and a target rate of 50.
 */
namespace TetrisModel.Game
{
    public class DigConfig
    {
        public int m_min;
        public int m_max;
        public int m_apm;

        public DigConfig()
        {
            this.m_min = 2;
            this.m_max = 3;
            this.m_apm = 50;
        }
    }
}
