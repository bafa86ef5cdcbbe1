/*
 * Gathers game settings with their defaults in Tuning, and defines the small integer vector types
 * Vec2 and Vec3 with component-wise arithmetic and value equality.
 */
namespace TetrisModel
{
	public class Tuning
	{
		public double m_readyDelay;
		public int m_preview;
		
		public double m_startDelay;
		
		public DVec2 m_inputSpeed;
		public DVec2 m_dropSpeed;
		public bool m_instant;
		
		public double m_dasDelay;
		public double m_lockDelay;
		public double m_clearDelay;
		
		public MinoGenType m_minoGenType;
		public HoleGenMethod m_holeGenMethod;
		public HoleGenType m_holeGenType;
		
		public int m_sync;
		
		/// <summary>
		/// Defaults include seven preview pieces and the Bag7 piece generator.
		/// </summary>
		public Tuning()
		{
			m_readyDelay = 2;
			m_preview = 7;
			
			m_startDelay = 0.2;
			
			m_inputSpeed = new DVec2(40, 40);
			m_dropSpeed = new DVec2(0, 1);
			m_instant = false;
			
			m_dasDelay = 0.2;
			m_lockDelay = 0.5;
			m_clearDelay = 0.5;
			
			m_minoGenType = MinoGenType.Bag7;
			m_holeGenMethod = HoleGenMethod.GenPerAttack;
			m_holeGenType = HoleGenType.RandEvery1;
			
			m_sync = 0;
		}
	}
	
	/// <summary>
	/// Integer grid position or offset; Tetris uses it for positions, ranges and kick offsets.
	/// </summary>
	public struct Vec2
	{
		public int m_x;
		public int m_y;
		
		public Vec2(int x, int y)
		{
			m_x = x;
			m_y = y;
		}
		
		/// <summary>
		/// Casting truncates toward zero: (1.9, -1.9) becomes (1, -1).
		/// </summary>
		public Vec2(DVec2 v)
		{
			m_x = (int)v.m_x;
			m_y = (int)v.m_y;
		}
		
		public override string ToString()
		{
			return string.Format("({0} {1})", m_x, m_y);
		}
		
		/// <summary>
		/// Sum of the components, so equal vectors hash alike, while (1, 2) and (2, 1) both give 3.
		/// </summary>
		public override int GetHashCode()
		{
			return m_x + m_y;
		}
		
		public override bool Equals(object obj)
		{
			return this == (Vec2)obj;
		}
		
		public static Vec2 operator + (Vec2 lhs, Vec2 rhs)
		{
			return new Vec2(lhs.m_x + rhs.m_x, lhs.m_y + rhs.m_y);
		}
		
		public static Vec2 operator - (Vec2 lhs, Vec2 rhs)
		{
			return new Vec2(lhs.m_x - rhs.m_x, lhs.m_y - rhs.m_y);
		}
		
		/// <summary>
		/// Scales both components: 2 * (3, -1) is (6, -2).
		/// </summary>
		public static Vec2 operator * (int factor, Vec2 v)
		{
			return new Vec2(factor * v.m_x, factor * v.m_y);
		}
		
		public static bool operator == (Vec2 lhs, Vec2 rhs)
		{
			return lhs.m_x == rhs.m_x && lhs.m_y == rhs.m_y;
		}
		
		public static bool operator != (Vec2 lhs, Vec2 rhs)
		{
			return !(lhs == rhs);
		}
		
		/// <summary>
		/// Both components must be smaller, so (1, 5) and (2, 3) are neither &lt; nor &gt; each
		/// other.
		/// </summary>
		public static bool operator < (Vec2 lhs, Vec2 rhs)
		{
			return lhs.m_x < rhs.m_x && lhs.m_y < rhs.m_y;
		}
		
		public static bool operator > (Vec2 lhs, Vec2 rhs)
		{
			return lhs.m_x > rhs.m_x && lhs.m_y > rhs.m_y;
		}
	}
	
	public struct Vec3
	{
		public int m_x;
		public int m_y;
		public int m_z;
		
		public Vec3(int x, int y, int z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}
		
		public Vec3(DVec3 v)
		{
			m_x = (int)v.m_x;
			m_y = (int)v.m_y;
			m_z = (int)v.m_z;
		}
		
		public override string ToString()
		{
			return string.Format("({0} {1} {2})", m_x, m_y, m_z);
		}
		
		public override int GetHashCode()
		{
			// Sum of all three components, as for Vec2.
			return m_x + m_y + m_z;
		}
		
		public override bool Equals(object obj)
		{
			// ValueType.Equals compares the fields, which for these three ints gives the same
			// result as operator ==.
			return base.Equals(obj);
		}
		
		public static Vec3 operator + (Vec3 lhs, Vec3 rhs)
		{
			return new Vec3(lhs.m_x + rhs.m_x, lhs.m_y + rhs.m_y, lhs.m_z + rhs.m_z);
		}
		
		public static Vec3 operator - (Vec3 lhs, Vec3 rhs)
		{
			return new Vec3(lhs.m_x - rhs.m_x, lhs.m_y - rhs.m_y, lhs.m_z - rhs.m_z);
		}
		
		public static Vec3 operator * (int factor, Vec3 v)
		{
			return new Vec3(factor * v.m_x, factor * v.m_y, factor * v.m_z);
		}
		
		public static bool operator == (Vec3 lhs, Vec3 rhs)
		{
			return lhs.m_x == rhs.m_x && lhs.m_y == rhs.m_y && lhs.m_z == rhs.m_z;
		}
		
		public static bool operator != (Vec3 lhs, Vec3 rhs)
		{
			return !(lhs == rhs);
		}
		
		/// <summary>
		/// Same rule as Vec2: all three components must be smaller.
		/// </summary>
		public static bool operator < (Vec3 lhs, Vec3 rhs)
		{
			return lhs.m_x < rhs.m_x && lhs.m_y < rhs.m_y && lhs.m_z < rhs.m_z;
		}
		
		public static bool operator > (Vec3 lhs, Vec3 rhs)
		{
			return lhs.m_x > rhs.m_x && lhs.m_y > rhs.m_y && lhs.m_z > rhs.m_z;
		}
	}
}
