/*
 * Wraps a Ring of fixed capacity as a refillable buffer: Gen takes the next value out of the Ring,
 * and the two Fill overloads top it back up to capacity, either from a generator delegate or from
 * a supplied array.
 */
using System;
using Common;

namespace TetrisModel
{
	public class Buf<T>
	{
		private Ring<T> m_buf;
		
		public Buf (int capacity)
		{
			m_buf = new Ring<T> (capacity);
		}
		
		public int Capacity {
			get {
				return m_buf.Capacity;
			}
		}
		
		public int Size {
			get {
				return m_buf.Size;
			}
		}
		
		public T Gen ()
		{
			return m_buf.Pop ();
		}
		
		public T[] Fill (Func<T> gen)
		{
			// Only the free slots are generated; e.g. capacity 100 with 70 stored gives 30 new
			// values, which are also returned so the caller sees exactly what was added.
			int fill = Capacity - Size;
			T[] filled = new T[fill];
			for (int f = 0; f != fill; f++) {
				T t = gen ();
				m_buf.Push (t);
				filled [f] = t;
			}
			return filled;
		}
		
		public void Fill (T[] datas)
		{
			// Array entries beyond the free space are dropped, and an array shorter than the gap
			// leaves the buffer only partly filled.
			int fill = Math.Min (datas.Length, Capacity - Size);
			for (int f = 0; f != fill; f++)
				m_buf.Push (datas [f]);
		}
	}
}
