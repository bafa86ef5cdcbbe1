/*
 * Describes one falling piece by its type, orientation and position, and looks up its shape data
 * in static tables indexed by the piece and orientation byte values. Rotation only changes the
 * orientation of a copy. The wall-kick tables give the offsets to shift by for a turn from one
 * orientation to another. The reverse methods run this backwards, building every piece that one
 * kicked turn could have moved onto the current spot. Equality and hashing compare type,
 * orientation and position by value.
 */
using System;
using Common;

namespace TetrisModel
{
	public class Tetris : ICloneable
	{
		public Mino m_mino;
		public Orient m_orient;
		public Vec2 m_pos;
		
		public Tetris()
		{}
		
		public Tetris(Mino mino, Orient orient)
		{
			m_mino = mino;
			m_orient = orient;
			m_pos = new Vec2(0, 0);
		}
		
		/// <summary>
		/// Indexed by piece only, so every orientation of a piece shares one center.
		/// </summary>
		static DVec2[] g_centerPos = new DVec2[]
		{
			new DVec2(0, 0),
			new DVec2(1.5, 1.5),
			new DVec2(1.5, 1.5),
			new DVec2(1, 1),
			new DVec2(1, 1),
			new DVec2(1, 1),
			new DVec2(1, 1),
			new DVec2(1, 1),
		};
		
		/// <summary>
		/// Each entry is the lowest and highest local y among the cells of the same entry in
		/// g_minoPos. For example, cells (0, 1), (1, 1), (2, 1), (1, 2) in the fourth row, first
		/// column span y 1 to 2 and are stored as (1, 2).
		/// </summary>
		public static Vec2[,] g_vertRange = new Vec2[,]
		{
			{new Vec2(0, 0), new Vec2(0, 0), new Vec2(0, 0), new Vec2(0, 0)},
			{new Vec2(2, 2), new Vec2(0, 3), new Vec2(1, 1), new Vec2(0, 3)},
			{new Vec2(1, 2), new Vec2(1, 2), new Vec2(1, 2), new Vec2(1, 2)},
			{new Vec2(1, 2), new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2)},
			{new Vec2(1, 2), new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2)},
			{new Vec2(1, 2), new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2)},
			{new Vec2(1, 2), new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2)},
			{new Vec2(1, 2), new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2)},
		};
		
		/// <summary>
		/// Same layout for local x: those same four cells span x 0 to 2 and are stored as (0, 2).
		/// </summary>
		public static Vec2[,] g_horiRange = new Vec2[,]
		{
			{new Vec2(0, 0), new Vec2(0, 0), new Vec2(0, 0), new Vec2(0, 0)},
			{new Vec2(0, 3), new Vec2(1, 1), new Vec2(0, 3), new Vec2(2, 2)},
			{new Vec2(1, 2), new Vec2(1, 2), new Vec2(1, 2), new Vec2(1, 2)},
			{new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2), new Vec2(1, 2)},
			{new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2), new Vec2(1, 2)},
			{new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2), new Vec2(1, 2)},
			{new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2), new Vec2(1, 2)},
			{new Vec2(0, 2), new Vec2(0, 1), new Vec2(0, 2), new Vec2(1, 2)},
		};
		
		/// <summary>
		/// Looked up by BeamY() per [piece, orientation].
		/// </summary>
		public static int[,] g_beamY = new int[,]
		{
			{0, 0, 0, 0},
			{3, 4, 2, 4},
			{3, 3, 3, 3},
			{2, 2, 2, 2},
			{2, 2, 1, 2},
			{2, 2, 1, 2},
			{2, 1, 2, 3},
			{2, 3, 2, 1},
		};
		
		/// <summary>
		/// Four cells per [piece, orientation] in a local grid; the first row holds default (0, 0)
		/// cells.
		/// </summary>
		static Vec2[,][] g_minoPos = new Vec2[,][]
		{
			{new Vec2[4], new Vec2[4], new Vec2[4], new Vec2[4]},
			{
				new Vec2[]{new Vec2(0, 2), new Vec2(1, 2), new Vec2(2, 2), new Vec2(3, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(1, 1), new Vec2(1, 2), new Vec2(1, 3)},
				new Vec2[]{new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1), new Vec2(3, 1)},
				new Vec2[]{new Vec2(2, 0), new Vec2(2, 1), new Vec2(2, 2), new Vec2(2, 3)},
			},
			{
				new Vec2[]{new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2), new Vec2(2, 2)},
				new Vec2[]{new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2), new Vec2(2, 2)},
				new Vec2[]{new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2), new Vec2(2, 2)},
				new Vec2[]{new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2), new Vec2(2, 2)},
			},
			{
				new Vec2[]{new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(1, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1)},
				new Vec2[]{new Vec2(1, 0), new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2)},
			},
			{
				new Vec2[]{new Vec2(0, 1), new Vec2(1, 1), new Vec2(1, 2), new Vec2(2, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(0, 2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(1, 0), new Vec2(1, 1), new Vec2(2, 1)},
				new Vec2[]{new Vec2(2, 0), new Vec2(1, 1), new Vec2(2, 1), new Vec2(1, 2)},
			},
			{
				new Vec2[]{new Vec2(1, 1), new Vec2(2, 1), new Vec2(0, 2), new Vec2(1, 2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(1, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(2, 0), new Vec2(0, 1), new Vec2(1, 1)},
				new Vec2[]{new Vec2(1, 0), new Vec2(1, 1), new Vec2(2, 1), new Vec2(2, 2)},
			},
			{
				new Vec2[]{new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1), new Vec2(0, 2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(1, 0), new Vec2(1, 1), new Vec2(1, 2)},
				new Vec2[]{new Vec2(2, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1)},
				new Vec2[]{new Vec2(1, 0), new Vec2(1, 1), new Vec2(1, 2), new Vec2(2, 2)},
			},
			{
				new Vec2[]{new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1), new Vec2(2, 2)},
				new Vec2[]{new Vec2(1, 0), new Vec2(1, 1), new Vec2(0, 2), new Vec2(1, 2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(0, 1), new Vec2(1, 1), new Vec2(2, 1)},
				new Vec2[]{new Vec2(1, 0), new Vec2(2, 0), new Vec2(1, 1), new Vec2(1, 2)},
			},
		};
		
		/// <summary>
		/// One mask per [piece, orientation], returned by Bit(); the first row is all zero.
		/// </summary>
		public static uint[,] g_bit = new uint[,]
		{
			{0, 0, 0, 0},
			{0xF00, 0x2222, 0x0F0, 0x4444},
			{0x660, 0x660, 0x660, 0x660},
			{0x270, 0x232, 0x072, 0x262},
			{0x630, 0x132, 0x063, 0x264},
			{0x360, 0x231, 0x036, 0x462},
			{0x170, 0x223, 0x074, 0x622},
			{0x470, 0x322, 0x071, 0x226},
		};
		
		/// <summary>
		/// Kick offsets indexed [from, to] by orientation byte. The diagonal is null, so a turn to
		/// the same orientation has no list. Each list has (0, 0), the unshifted spot, as its first
		/// entry. The half-turn lists, such as N to S, hold twelve offsets, against five for
		/// quarter turns.
		/// </summary>
		static Vec2[,][] g_wallKickTSZJL = new Vec2[,][]
		{
			// N  E  S  W
			{
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 1, 1), new Vec2( 0, -2), new Vec2( 1, -2)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 0, 1), new Vec2( 0, 2), new Vec2( 1,  1), new Vec2( 1,  2), new Vec2(0, -1), new Vec2(0, -2), new Vec2(1, -1), new Vec2(1, -2), new Vec2(-1, 0), new Vec2(0, 3), new Vec2(0, -3)},
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-1, 1), new Vec2( 0, -2), new Vec2(-1, -2)}
			}, // N
			{
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-1, -1), new Vec2( 0,  2), new Vec2(-1,  2)},
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-1, -1), new Vec2( 0,  2), new Vec2(-1,  2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-2,  0), new Vec2(-1, -1), new Vec2(-2, -1), new Vec2(1, 0), new Vec2(2, 0), new Vec2(1, -1), new Vec2(2, -1), new Vec2(0, 1), new Vec2(-3, 0), new Vec2(3, 0)}
			}, // E
			{
				new Vec2[]{new Vec2(0, 0), new Vec2(0, 1), new Vec2(0, 2), new Vec2(-1, 1), new Vec2(-1, 2), new Vec2(0, -1), new Vec2(0, -2), new Vec2(-1, -1), new Vec2(-1, -2), new Vec2(1, 0), new Vec2(0, 3), new Vec2(0, -3)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 1, 1), new Vec2( 0, -2), new Vec2( 1, -2)},
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-1, 1), new Vec2( 0, -2), new Vec2(-1, -2)},
			}, // S
			{
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 1, -1), new Vec2( 0,  2), new Vec2( 1,  2)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 2,  0), new Vec2( 1,  1), new Vec2( 2,  1), new Vec2(-1, 0), new Vec2(-2, 0), new Vec2(-1, 1), new Vec2(-2, 1), new Vec2(0, -1), new Vec2(3, 0), new Vec2(-3, 0)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 1, -1), new Vec2( 0,  2), new Vec2( 1,  2)},
				null,
			}, // W
		};
		
		/// <summary>
		/// Same layout for the piece that WallKick maps to Mino.I; its half-turn lists hold six
		/// offsets.
		/// </summary>
		static Vec2[,][] g_wallKickI = new Vec2[,][]
		{
			// N  E  S  W
			{
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2( 2, 0), new Vec2(-1,  2), new Vec2( 2, -1)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 0, 1), new Vec2( 0, 2), new Vec2( 0, -1), new Vec2( 0, -2), new Vec2(1, 0)},
				new Vec2[]{new Vec2(0, 0), new Vec2(-2, 0), new Vec2( 1, 0), new Vec2(-2, -1), new Vec2( 1,  2)},
			}, // N
			{
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2(-2, 0), new Vec2( 1, -2), new Vec2(-2,  1)},
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2(-2, 0), new Vec2( 1, 0), new Vec2(-2, -1), new Vec2( 1,  2)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2( 2, 0), new Vec2(-1,  0), new Vec2(-2,  0), new Vec2(0, 1)},
			}, // E
			{
				new Vec2[]{new Vec2(0, 0), new Vec2( 0, 1), new Vec2( 0, 2), new Vec2( 0, -1), new Vec2( 0, -2), new Vec2(1, 0)},
				new Vec2[]{new Vec2(0, 0), new Vec2( 2, 0), new Vec2(-1, 0), new Vec2( 2,  1), new Vec2(-1, -2)},
				null,
				new Vec2[]{new Vec2(0, 0), new Vec2( 1, 0), new Vec2(-2, 0), new Vec2( 1, -2), new Vec2(-2,  1)},
			}, // S
			{
				new Vec2[]{new Vec2(0, 0), new Vec2( 2, 0), new Vec2(-1, 0), new Vec2( 2,  1), new Vec2(-1, -2)},
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2(-2, 0), new Vec2( 1,  0), new Vec2( 2,  0), new Vec2(0, 1)},
				new Vec2[]{new Vec2(0, 0), new Vec2(-1, 0), new Vec2( 2, 0), new Vec2(-1,  2), new Vec2( 2, -1)},
				null,
			}, // W
		};
		
		/// <summary>
		/// A single zero offset, returned for every turn of Mino.O.
		/// </summary>
		static Vec2[] g_wallKickO = new Vec2[]
		{
			new Vec2(0, 0),
		};
		
		public override bool Equals(object obj)
		{
			return this == (Tetris)obj;
		}
		
		public override int GetHashCode()
		{
			// Sums the parts, so distinct pieces may share a hash, while equal pieces always hash
			// alike.
			return (byte)m_mino + (int)m_orient + m_pos.GetHashCode();
		}
		
		public override string ToString()
		{
			return string.Format("{0} {1} {2}", m_mino, m_orient, m_pos);
		}
		
		public object Clone()
		{
			return new Tetris(m_mino, m_orient){m_pos = new Vec2(m_pos.m_x, m_pos.m_y)};
		}
		
		/// <summary>
		/// Uses the ranges in orientation column 0. x centres the piece's width in a 10-column row
		/// using integer division, and y puts its lowest cell row at 19. With horizontal range (0,
		/// 2) and vertical range (1, 2), x = (10 - 2 - 1) / 2 - 0 = 3 and y = 19 - 1 = 18.
		/// </summary>
		public Vec2 StartPos()
		{
			var horiRange = g_horiRange[(byte)m_mino, 0];
			var vertRange = g_vertRange[(byte)m_mino, 0];
			var x = (10 - (horiRange.m_y - horiRange.m_x) - 1) / 2 - horiRange.m_x;
			var y = 19 - vertRange.m_x;
			return new Vec2(x, y);
		}
		
		public DVec2 Center()
		{
			return g_centerPos[(byte)m_mino];
		}
		
		public Vec2 VertRange()
		{
			return g_vertRange[(byte)m_mino, (byte)m_orient];
		}
		
		public Vec2 HoriRange()
		{
			return g_horiRange[(byte)m_mino, (byte)m_orient];
		}
		
		public uint Bit()
		{
			return g_bit[(byte)m_mino, (byte)m_orient];
		}
		
		public int BeamY()
		{
			return g_beamY[(byte)m_mino, (byte)m_orient];
		}
		
		public Vec2[] MinoPos()
		{
			return g_minoPos[(byte)m_mino, (byte)m_orient];
		}
		
		public Tetris AntiClockWise()
		{
			return Rotate(m_orient, AntiClockWise(m_orient));
		}
		
		public Tetris ClockWise()
		{
			return Rotate(m_orient, ClockWise(m_orient));
		}
		
		public Tetris Around()
		{
			return Rotate(m_orient, Around(m_orient));
		}
		
		/// <summary>
		/// An anticlockwise turn adds 1 to the orientation byte and a clockwise turn adds 3, mod 4.
		/// So the orientation that an anticlockwise turn starts from is ClockWise(m_orient).
		/// </summary>
		public Tetris[] ReverseAntiClockWise()
		{
			return ReverseRotate(ClockWise(m_orient), m_orient);
		}
		
		public Tetris[] ReverseClockWise()
		{
			return ReverseRotate(AntiClockWise(m_orient), m_orient);
		}
		
		public Tetris[] ReverseAround()
		{
			return ReverseRotate(Around(m_orient), m_orient);
		}
		
		public Vec2[] WallKickAntiClockWise()
		{
			return WallKick(m_orient, AntiClockWise(m_orient));
		}
		
		public Vec2[] WallKickClockWise()
		{
			return WallKick(m_orient, ClockWise(m_orient));
		}
		
		public Vec2[] WallKickAround()
		{
			return WallKick(m_orient, Around(m_orient));
		}
		
		/// <summary>
		/// Kick list of the turn that ends at m_orient, with its start found the same way as in the
		/// reverse rotations.
		/// </summary>
		public Vec2[] ReverseWallkickAntiClockWise()
		{
			return WallKick(ClockWise(m_orient), m_orient);
		}
		
		public Vec2[] ReverseWallkickClockWise()
		{
			return WallKick(AntiClockWise(m_orient), m_orient);
		}
		
		public Vec2[] ReverseWallkickAround()
		{
			return WallKick(Around(m_orient), m_orient);
		}
		
		/// <summary>
		/// Keeps the position unchanged and ignores from; no kick offset is added.
		/// </summary>
		public Tetris Rotate(Orient from, Orient to)
		{
			var target = Clone() as Tetris;
			target.m_orient = to;
			return target;
		}
		
		/// <summary>
		/// Undoes each kick: a piece in orientation from at m_pos - k, turned to orientation to and
		/// shifted by kick k, lands on m_pos. With m_pos (4, 10) and kick (1, -2), the candidate
		/// sits at (3, 12). For the kicked pieces, from must differ from to, because that table
		/// entry is null.
		/// </summary>
		public Tetris[] ReverseRotate(Orient from, Orient to)
		{
			var shifts = WallKick(from, to);
			var targets = new Tetris[shifts.Length];
			for (int i = 0; i != shifts.Length; ++i)
			{
				targets[i] = new Tetris(m_mino, from);
				targets[i].m_pos = m_pos - shifts[i];
			}
			return targets;
		}
		
		/// <summary>
		/// Pieces not named in the switch get an empty list, so their reverse rotations yield no
		/// candidates.
		/// </summary>
		public Vec2[] WallKick(Orient from, Orient to)
		{
			switch (m_mino)
			{
			case Mino.T:
			case Mino.S:
			case Mino.Z:
			case Mino.J:
			case Mino.L:
				return g_wallKickTSZJL[(byte)from, (byte)to];
			case Mino.I:
				return g_wallKickI[(byte)from, (byte)to];
			case Mino.O:
				return g_wallKickO;
			default:
				return new Vec2[0];
			}
		}
		
		/// <summary>
		/// Example: byte 3 gives (3 + 1) % 4 = 0.
		/// </summary>
		static Orient AntiClockWise(Orient orient)
		{
			return (Orient)(((byte)orient + 1) % 4);
		}
		
		/// <summary>
		/// Adding 3 mod 4 steps one back: byte 0 gives 3.
		/// </summary>
		static Orient ClockWise(Orient orient)
		{
			return (Orient)(((byte)orient + 3) % 4);
		}
		
		static Orient Around(Orient orient)
		{
			return (Orient)(((byte)orient + 2) % 4);
		}
		
		public static bool operator == (Tetris lhs, Tetris rhs)
		{
			// Reference checks avoid recursing into this operator: two nulls are equal, and one
			// null is unequal.
			var leftNull = object.ReferenceEquals(lhs, null);
			var rightNull = object.ReferenceEquals(rhs, null);
			if (leftNull && rightNull) return true;
			if (leftNull ^ rightNull) return false;
			return lhs.m_mino == rhs.m_mino && lhs.m_orient == rhs.m_orient && lhs.m_pos == rhs.m_pos;
		}
		
		public static bool operator != (Tetris lhs, Tetris rhs)
		{
			return !(lhs == rhs);
		}
	}
}
