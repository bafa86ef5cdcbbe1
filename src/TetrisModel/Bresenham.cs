/*
 * Computes the grid points of a straight line between two points with Bresenham's integer
 * algorithm. Plot moves the vector b - a into octant 0, where 0 <= y < x, and plots it there with
 * PlotOctantZero. It then maps each point back with Zero2Octant and offsets it by a. Zero2Octant
 * undoes Octant2Zero for every octant.
 */
namespace TetrisModel
{
    public class Bresenham
    {
        public static Vec2[] Plot(Vec2 a, Vec2 b)
        {
            Vec2 forig = b - a;
            int f2o = Octant(forig);
            Vec2[] b2fz = PlotOctantZero(Octant2Zero(f2o, forig));
            return Common.Tools.Map<Vec2, Vec2>(b2fz, pos => a + Zero2Octant(f2o, pos));
        }

        public static Vec2[] PlotOctantZero(Vec2 p)
        {
            // Needs 0 <= m_y <= m_x and returns m_x + 1 points, one per x step. E.g. for (4, 1)
            // the error runs 1, 2, 3 (then 2*3 > 4, so y becomes 1 and error -1), 0, 1, giving
            // (0,0), (1,0), (2,0), (3,1), (4,1).
            Vec2[] points = new Vec2[p.m_x + 1];
            int y = 0;
            int error = 0;
            for (int i = 0; i <= p.m_x; i++)
            {
                points[i] = new Vec2(i, y);
                error += p.m_y;
                if ((2 * error) > p.m_x)
                {
                    y++;
                    error -= p.m_x;
                }
            }
            return points;
        }

        /// <summary>
        /// Numbers the octants counter-clockwise from the positive x axis. (0, 0) matches no case
        /// and returns -1, which both mappings treat as octant 0, so Plot(a, a) returns just a.
        /// </summary>
        public static int Octant(Vec2 pos)
        {
            if ((pos.m_x > 0) && ((pos.m_y >= 0) && (pos.m_x > pos.m_y)))
            {
                return 0;
            }
            if ((pos.m_x > 0) && ((pos.m_y > 0) && (pos.m_x <= pos.m_y)))
            {
                return 1;
            }
            if ((pos.m_x <= 0) && ((pos.m_y > 0) && (-pos.m_x < pos.m_y)))
            {
                return 2;
            }
            if ((pos.m_x < 0) && ((pos.m_y > 0) && (-pos.m_x >= pos.m_y)))
            {
                return 3;
            }
            if ((pos.m_x < 0) && ((pos.m_y <= 0) && (pos.m_x < pos.m_y)))
            {
                return 4;
            }
            if ((pos.m_x < 0) && ((pos.m_y < 0) && (pos.m_x >= pos.m_y)))
            {
                return 5;
            }
            if ((pos.m_x >= 0) && ((pos.m_y < 0) && (-pos.m_x > pos.m_y)))
            {
                return 6;
            }
            if ((pos.m_x > 0) && ((pos.m_y < 0) && (-pos.m_x <= pos.m_y)))
            {
                return 7;
            }
            return -1;
        }

        public static Vec2 Octant2Zero(int octant, Vec2 pos)
        {
            switch (octant)
            {
                case 0:
                case -1:
                    return pos;

                case 1:
                    return new Vec2(pos.m_y, pos.m_x);

                case 2:
                    // Octant 2 is rotated clockwise by 90 degrees, and Zero2Octant case 2 rotates
                    // it back, e.g. (-1, 3) becomes (3, 1) and then (-1, 3) again.
                    return new Vec2(pos.m_y, -pos.m_x);

                case 3:
                    return new Vec2(-pos.m_x, pos.m_y);

                case 4:
                    return new Vec2(-pos.m_x, -pos.m_y);

                case 5:
                    return new Vec2(-pos.m_y, -pos.m_x);

                case 6:
                    return new Vec2(-pos.m_y, pos.m_x);

                case 7:
                    return new Vec2(pos.m_x, -pos.m_y);
            }
            return pos;
        }

        public static Vec2 Zero2Octant(int octant, Vec2 pos)
        {
            switch (octant)
            {
                case 0:
                case -1:
                    return pos;

                case 1:
                    return new Vec2(pos.m_y, pos.m_x);

                case 2:
                    return new Vec2(-pos.m_y, pos.m_x);

                case 3:
                    return new Vec2(-pos.m_x, pos.m_y);

                case 4:
                    return new Vec2(-pos.m_x, -pos.m_y);

                case 5:
                    return new Vec2(-pos.m_y, -pos.m_x);

                case 6:
                    return new Vec2(pos.m_y, -pos.m_x);

                case 7:
                    return new Vec2(pos.m_x, -pos.m_y);
            }
            return pos;
        }
    }
}
