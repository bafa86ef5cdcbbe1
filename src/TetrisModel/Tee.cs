/*
 * Splits one generator into several readers that each see the same sequence. All readers from one
 * Create share a linked list starting at a dummy node; a reader at the list's end draws a new
 * value from the source and links it, while the others later walk onto that node and reuse it.
 */
using System;
using Common;

namespace TetrisModel
{
	public class Tee<T>
	{
		private Func<T> m_source;
		private SList<T> m_l;
		
		private Tee (Func<T> source, SList<T> dummy)
		{
			m_source = source;
			m_l = dummy;
		}
		
		public static Tee<T>[] Create (Func<T> source, int count)
		{
			SList<T> dummy = new SList<T> ();
			Tee<T>[] ts = new Tee<T>[count];
			for (int t = 0; t != count; t++)
				ts [t] = new Tee<T> (source, dummy);
			return ts;
		}
		
		public T Gen ()
		{
			// e.g. with readers A and B, A's first Gen calls the source and links value v; B's
			// first Gen then finds that node and returns v without calling the source.
			if (m_l.m_next == null)
				m_l = m_l.Link (m_source ());
			else
				m_l = m_l.m_next;
			return m_l.m_data;
		}
	}
}
