/*
 * Plain double-precision vector structs with public fields. DVec2 converts from Vec2, adds,
 * subtracts and scales by a leading factor; DVec3 and DVec4 only hold values. As structs, they are
 * copied on assignment.
 */
namespace TetrisModel
{
	public struct DVec2
	{
		public double m_x;
		public double m_y;
		
		public DVec2(double x, double y)
		{
			m_x = x;
			m_y = y;
		}
		
		public DVec2(Vec2 v)
		{
			m_x = v.m_x;
			m_y = v.m_y;
		}
		
		public static DVec2 operator + (DVec2 lhs, DVec2 rhs)
		{
			return new DVec2(lhs.m_x + rhs.m_x, lhs.m_y + rhs.m_y);
		}
		
		public static DVec2 operator - (DVec2 lhs, DVec2 rhs)
		{
			return new DVec2(lhs.m_x - rhs.m_x, lhs.m_y - rhs.m_y);
		}
		
		/// <summary>
		/// Only factor * v is defined, so v * factor does not compile.
		/// </summary>
		public static DVec2 operator * (double factor, DVec2 v)
		{
			return new DVec2(factor * v.m_x, factor * v.m_y);
		}
	}
	
	public struct DVec3
	{
		public double m_x;
		public double m_y;
		public double m_z;
		
		public DVec3(double x, double y, double z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}
	}
	
	public struct DVec4
	{
		public double m_x;
		public double m_y;
		public double m_z;
		public double m_w;
		
		public DVec4(double x, double y, double z, double w)
		{
			m_x = x;
			m_y = y;
			m_z = z;
			m_w = w;
		}
	}
}
