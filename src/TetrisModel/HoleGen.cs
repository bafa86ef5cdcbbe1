/*
 * Builds generators of hole columns from 0 to 9, chosen by HoleGenType. RandN picks a uniform
 * column and repeats it for n calls; DiffN does the same but never picks the column it used last.
 * An unlisted type yields null.
 */
using System;
using Common;

namespace TetrisModel
{
	public class HoleGenMgr
	{
		public HoleGenMgr ()
		{
		}
		
		public static Func<byte> Create (HoleGenType t)
		{
			switch (t) {
			case HoleGenType.RandEvery1:
				return new RandN (1).Gen;
			case HoleGenType.RandEvery2:
				return new RandN (2).Gen;
			case HoleGenType.DiffEvery1:
				return new DiffN (1).Gen;
			case HoleGenType.DiffEvery2:
				return new DiffN (2).Gen;
			default:
				return null;
			}
		}
	}
	
	public class RandN
	{
		private int m_n;
		private int m_call;
		private byte m_hole;
		
		public RandN (int n)
		{
			m_n = n;
			// Starting the counter at n forces a fresh pick on the first call.
			m_call = m_n;
			m_hole = 0;
		}
		
		public byte Gen ()
		{
			if (m_call >= m_n) {
				m_call = 0;
				m_hole = (byte)Singleton<System.Random>.Instance.Next (0, 10);
			}
			m_call++;
			return m_hole;
		}
	}
	
	public class DiffN
	{
		private int m_n;
		private int m_call;
		private byte m_hole;
		
		public DiffN (int n)
		{
			m_n = n;
			m_call = m_n;
			m_hole = 0;
		}
		
		public byte Gen ()
		{
			if (m_call >= m_n) {
				m_call = 0;
				int r = Singleton<System.Random>.Instance.Next (0, 9);
				// Drawing from 0..8 and stepping past the previous hole gives every other column
				// equal odds; e.g. previous 3: r=2 gives 2, r=3 gives 4, r=8 gives 9. Since m_hole
				// starts at 0, the first pick is never column 0.
				m_hole = (byte)(r < m_hole ? r : r + 1);
			}
			m_call++;
			return m_hole;
		}
	}
}
