/*
 * Factory and generators for the mino sequence. History4 avoids each of its last four pieces, Bag7
 * deals the seven pieces once per shuffled bag, and Stable cycles a fixed list; Create returns the
 * chosen Gen as a delegate, or null for an unlisted type. Internally pieces are numbered 0 to 6,
 * one below their Mino value.
 */
using System;
using Common;

namespace TetrisModel
{
	public class MinoGenMgr
	{
		public MinoGenMgr ()
		{
		}
		
		public static Func<Mino> Create (MinoGenType t)
		{
			switch (t) {
			case MinoGenType.History4:
				return new History4 ().Gen;
			case MinoGenType.Bag7:
				return new Bag7 ().Gen;
			case MinoGenType.StableI:
				return new Stable (new Mino[]{ Mino.I }).Gen;
			}
			
			return null;
		}
	}
	
	// 4-history
	public class History4
	{
		private Ring<int> m_history;
		
		public History4 ()
		{
			Mino[] init = new Mino[]{ Mino.S, Mino.Z, Mino.S, Mino.Z };
			// Seeded with S, Z, S, Z, so the first piece is never S or Z.
			m_history = new Ring<int> (Array.ConvertAll<Mino, int> (init, Mino2Int));
		}
		
		public Mino Gen ()
		{
			// Bit flags
			int flags = 0;
			// Each history entry sets one bit; at most four of the seven bits are set, so at least
			// three candidates always remain for the pick below.
			foreach (int b in m_history.m_buf)
				flags |= 1 << (b & 31);
			
			// proposal
			System.Collections.Generic.List<int> proposals
				= new System.Collections.Generic.List<int> (8);
			for (int f = 0; f != 7; f++)
				if ((flags & 1 << f) == 0)
					proposals.Add (f);
			
			// propose
			System.Random rand = Singleton<System.Random>.Instance;
			int p = proposals [rand.Next (proposals.Count)];
			
			// Append history
			m_history.Pop ();
			// The pop before this push drops one entry so the history keeps its length of four.
			m_history.Push (p);
			
			// Next Mino
			return Int2Mino (p);
		}
		
		private int Mino2Int (Mino mino)
		{
			return (byte)(mino - 1);
		}
		
		private Mino Int2Mino (int n)
		{
			return (Mino)(byte)(n + 1);
		}
	}
	
	// 7-bag
	public class Bag7
	{
		private int[] m_bag;
		private int m_iter;
		
		public Bag7 ()
		{
			m_bag = new int[7];
			// Starting at the end forces a fill on the first call.
			m_iter = m_bag.Length;
		}
		
		public Mino Gen ()
		{
			if (m_iter == m_bag.Length) {
				// Fill bag
				FillBag ();
				
				// Reset
				m_iter = 0;
			}
			
			return Int2Mino (m_bag [m_iter++]);
		}
		
		private void FillBag ()
		{
			// Knuth's shuffling
			System.Random rand = Singleton<System.Random>.Instance;
			// Inside-out form: each k goes to a random slot r no greater than k and that slot's
			// old value moves to k, giving a uniform permutation of 0..6; e.g. k=1, r=0 gives [1,
			// 0].
			m_bag [0] = 0;
			for (int k = 1; k != m_bag.Length; k++) {
				int r = rand.Next (k + 1);
				m_bag [k] = m_bag [r];
				m_bag [r] = k;
			}
		}
		
		private Mino Int2Mino (int n)
		{
			return (Mino)(byte)(n + 1);
		}
	}
	
	// Stable
	public class Stable
	{
		private Mino[] m_minos;
		private int m_iter;
		
		public Stable (Mino[] minos)
		{
			m_iter = 0;
			m_minos = minos;
		}
		
		public Mino Gen ()
		{
			// Wraps to the start after the last entry; an empty array throws on the index below.
			if (m_iter == m_minos.Length)
				m_iter = 0;
			return m_minos [m_iter++];
		}
	}
}
