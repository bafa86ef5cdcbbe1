/*
 * A solo game that adds junk lines to the player's input while the rate of junk sent stays below
 * the configured per-minute rate.
 */
namespace TetrisModel.Game
{
    using System;

    public class Dig : Solo
    {
        private DigConfig m_digConfig;
        private int m_sent;

        public Dig(GameConfig gc) : base(gc)
        {
            this.m_digConfig = gc.m_digConfig;
        }

        public override void Reset()
        {
            base.Reset();
            this.m_sent = 0;
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            int ms = (int) (this.m_modelMain.m_playTime * 1000.0);
            // The rate is lines sent times 60000 divided by elapsed ms, e.g. 4 lines after 6000 ms
            // gives 40, below the default 50, so more junk is added. At 0 ms the check is skipped,
            // which avoids dividing by zero.
            if ((ms != 0) && (((this.m_sent * 60000) / ms) < this.m_digConfig.m_apm))
            {
                // Random.Next excludes its upper bound, so the defaults 2 and 3 always give 2.
                int count = Common.Singleton<Random>.Instance.Next(this.m_digConfig.m_min, this.m_digConfig.m_max);
                this.m_modelMain.m_input.AddJunk(count);
                this.m_sent += count;
            }
        }
    }
}
