/*
 * Holds a game's network link: its config, its role, a send callback for outgoing packets, and a
 * first-in first-out queue of incoming packets that states such as Proxy drain with Pop. NetConfig
 * carries timing and buffer limits, with defaults set in its constructor.
 */
using System;
using System.Collections.Generic;

namespace TetrisModel.Net
{
	public class Net
	{
		public NetConfig m_netConfig;
		public Role m_role;
		public Action<Pkg> m_send;
		
		private Queue<Pkg> m_pkgs;
		
		public Net (NetConfig netConfig, Role role, Action<Pkg> send)
		{
			m_netConfig = netConfig;
			m_role = role;
			m_send = send;
			m_pkgs = new Queue<Pkg> ();
		}
		
		public void Reset ()
		{
			m_pkgs.Clear ();
		}
		
		public void Push (Pkg p)
		{
			m_pkgs.Enqueue (p);
		}

		public Pkg Pop ()
		{
			// Returns null when nothing is queued, which Proxy treats as no packet yet.
			return m_pkgs.Count == 0 ? null : m_pkgs.Dequeue ();
		}
	}
	
	public class NetConfig
	{
		public double m_tetrisDelay;
		public int m_minoBufCapacity;
		public int m_minoReqLine;
		public int m_holeBufCapacity;
		public int m_holeReqLine;
		
		public NetConfig ()
		{
			// Start compares its snapshot timer against m_tetrisDelay, so with 0.5 a piece
			// snapshot is considered at most once per 0.5 of accumulated delta time.
			m_tetrisDelay = 0.5;
			m_minoBufCapacity = 100;
			m_minoReqLine = 20;
			m_holeBufCapacity = 100;
			m_holeReqLine = 30;
		}
	}
}
