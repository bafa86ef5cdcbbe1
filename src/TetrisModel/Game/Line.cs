/*
 * A game mode won once model.m_line reaches m_lineConfig, 40 by default.
 */
namespace TetrisModel.Game
{
    public class Line : Until
    {
        private int m_lineConfig;

        public Line(GameConfig gc) : base(gc)
        {
            this.m_lineConfig = gc.m_lineConfig;
        }

        protected override bool WinPred(Model model)
        {
            return (model.m_line >= this.m_lineConfig);
        }
    }
}
