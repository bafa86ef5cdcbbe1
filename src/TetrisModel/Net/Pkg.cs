/*
 * Defines the binary packet format: one ID byte followed by fields specific to the packet type.
 * Read maps the ID through Tag2Type, creates that class by reflection and lets its PartialRead
 * fill the body; Write emits the ID and lets PartialWrite append the body, so every subclass must
 * read fields in the same order and encoding it writes them. FromBytes and ToBytes wrap these
 * around a memory stream for whole buffers. IDs without a subclass, such as Pause or Sync, travel
 * as plain Pkg with no body.
 */
using System;
using System.IO;

namespace TetrisModel.Net
{
	public class Pkg
	{
		/// <summary>
		/// Values double as indexes into Tag2Type, so the enum and the array must stay in the same
		/// order and length.
		/// </summary>
		public enum ID : byte
		{
			Tuning = 0,
			NetConfig,
			Pause,
			Resume,
			Reset,
			Win,
			Ready, 
			Sync,
			Hold,
			Next,
			HardDrop,
			MinoReq,
			MinoResp,
			HoleReq,
			HoleResp,
			Tetris,
			Lock,
			Junk,
			Clear
		}
		
		/// <summary>
		/// Entry i is the class for ID i; e.g. ID 15, Tetris, maps to PkgTetris. Each listed class
		/// needs a public parameterless constructor for Activator.
		/// </summary>
		public static Type[] Tag2Type = new Type[]{
			typeof(PkgTuning),
			typeof(PkgNetConfig),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(Pkg),
			typeof(PkgMinoReq),
			typeof(PkgMinoResp),
			typeof(PkgHoleReq),
			typeof(PkgHoleResp),
			typeof(PkgTetris),
			typeof(PkgLock),
			typeof(PkgJunk),
			typeof(PkgClear)
		};
		
		/// <summary>
		/// Set by the subclass constructors and by Read; a plain Pkg gets it through Pkg(ID).
		/// </summary>
		public ID m_id;
		
		/// <summary>
		/// Used by Activator.CreateInstance in Read for IDs with no body.
		/// </summary>
		public Pkg ()
		{
		}
		
		public Pkg (ID id)
		{
			m_id = id;
		}
		
		public static Pkg Read (BinaryReader r)
		{
			// A byte past the table's last index makes the lookup below throw
			// IndexOutOfRangeException.
			ID id = (ID)r.ReadByte ();
			Pkg p = Activator.CreateInstance (Tag2Type [(byte)id]) as Pkg;
			// Reassigned after construction because a plain Pkg is built by the parameterless
			// constructor, which leaves the ID at its default.
			p.m_id = id;
			p.PartialRead (r);
			return p;
		}
		
		public static void Write (BinaryWriter w, Pkg p)
		{
			w.Write ((byte)p.m_id);
			p.PartialWrite (w);
		}
		
		public static Pkg FromBytes (byte[] data)
		{
			using (MemoryStream ms = new MemoryStream(data)) {
				using (BinaryReader r = new BinaryReader(ms)) {
					// Reads one packet from the start of data; any trailing bytes are ignored.
					return Pkg.Read (r);
				}
			}
		}
		
		public static byte[] ToBytes (Pkg p)
		{
			using (MemoryStream ms = new MemoryStream()) {
				using (BinaryWriter w = new BinaryWriter(ms)) {
					Write (w, p);
					// The array holds the ID byte plus the body; e.g. a PkgJunk gives 5 bytes, 1
					// for the ID and 4 for its Int32.
					return ms.ToArray ();
				}
			}
		}
		
		/// <summary>
		/// A plain packet has no body, so the default read and write do nothing.
		/// </summary>
		protected virtual void PartialRead (BinaryReader r)
		{
		}
		
		protected virtual void PartialWrite (BinaryWriter w)
		{
		}
	}
	
	public class PkgClear : Pkg
	{
		public int m_junk;// Junk to receive
	
		public PkgClear () : base(ID.Clear)
		{
		}
		
		public PkgClear (int junk) : base(ID.Clear)
		{
			m_junk = junk;
		}
		
		/// <summary>
		/// Body is a single little-endian Int32.
		/// </summary>
		protected override void PartialRead (BinaryReader r)
		{
			m_junk = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_junk);
		}
	}
	
	/// <summary>
	/// Request carrying only a count; its body is one Int32.
	/// </summary>
	public class PkgHoleReq : Pkg
	{
		public int m_count;// Hole count to request
		
		public PkgHoleReq () : base(ID.HoleReq)
		{
		}
		
		public PkgHoleReq (int count) : base(ID.HoleReq)
		{
			m_count = count;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			m_count = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_count);
		}
	}
	
	public class PkgHoleResp : Pkg
	{
		public byte[] m_holes;// Response holes
		
		public PkgHoleResp () : base(ID.HoleResp)
		{
		}
		
		public PkgHoleResp (byte[] holes) : base(ID.HoleResp)
		{
			m_holes = holes;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			// Body is an Int32 count then that many bytes; ReadBytes returns fewer if the stream
			// ends early.
			int nh = r.ReadInt32 ();
			m_holes = r.ReadBytes (nh);
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			// The count is written from the array itself, so an empty array sends just the 4-byte
			// count.
			w.Write (m_holes.Length);
			w.Write (m_holes);
		}
	}
	
	public class PkgJunk : Pkg
	{
		public int m_junk;// Junk to receive
		
		public PkgJunk () : base(ID.Junk)
		{
		}
		
		public PkgJunk (int junk) : base(ID.Junk)
		{
			m_junk = junk;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			m_junk = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_junk);
		}
	}
	
	/// <summary>
	/// Final placement of a piece; Proxy applies it and moves to Paste.
	/// </summary>
	public class PkgLock : Pkg
	{
		public double m_playtime;// Playtime from starting a game
		public Tetris m_tetris;// Locked tetris
		public bool m_harddrop;// HardDrop or not
		public bool m_rotatedLastMove;// Rotated(including wallkick) before lock or not
		public bool m_wallkickedLastMove;// Wallkicked before lock or not
	
		public PkgLock () : base(ID.Lock)
		{
		}
		
		public PkgLock (double playtime, Tetris tetris, bool harddrop,
			bool rotatedLastMove, bool wallkickedLastMove) : base(ID.Lock)
		{
			m_playtime = playtime;
			m_tetris = tetris;
			m_harddrop = harddrop;
			m_rotatedLastMove = rotatedLastMove;
			m_wallkickedLastMove = wallkickedLastMove;
		}
		
		protected override void PartialRead (System.IO.BinaryReader r)
		{
			// Body layout: double play time, mino byte, orient byte, x and y as Int32, then three
			// one-byte booleans, 21 bytes after the ID.
			m_playtime = r.ReadDouble ();
			m_tetris = new Tetris ();
			m_tetris.m_mino = (Mino)r.ReadByte ();
			m_tetris.m_orient = (Orient)r.ReadByte ();
			m_tetris.m_pos.m_x = r.ReadInt32 ();
			m_tetris.m_pos.m_y = r.ReadInt32 ();
			m_harddrop = r.ReadBoolean ();
			m_rotatedLastMove = r.ReadBoolean ();
			m_wallkickedLastMove = r.ReadBoolean ();
		}
		
		protected override void PartialWrite (System.IO.BinaryWriter w)
		{
			// Must match PartialRead field for field; adding a field here without reading it
			// shifts every later value.
			w.Write (m_playtime);
			w.Write ((byte)m_tetris.m_mino);
			w.Write ((byte)m_tetris.m_orient);
			w.Write (m_tetris.m_pos.m_x);
			w.Write (m_tetris.m_pos.m_y);
			w.Write (m_harddrop);
			w.Write (m_rotatedLastMove);
			w.Write (m_wallkickedLastMove);
		}
	}
	
	public class PkgMinoReq : Pkg
	{
		public int m_count;// Mino count to request
		
		public PkgMinoReq () : base(ID.MinoReq)
		{
		}
		
		public PkgMinoReq (int count) : base(ID.MinoReq)
		{
			m_count = count;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			m_count = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_count);
		}
	}
	
	public class PkgMinoResp : Pkg
	{
		public Mino[] m_minos;// Response minos
		
		public PkgMinoResp () : base(ID.MinoResp)
		{
		}
		
		public PkgMinoResp (Mino[] minos) : base(ID.MinoResp)
		{
			m_minos = minos;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			int nm = r.ReadInt32 ();
			// Each byte is cast straight to Mino with no range check, matching the
			// one-byte-per-mino write below.
			m_minos = Array.ConvertAll (r.ReadBytes (nm),
				delegate (byte b) {
				return (Mino)b;
			});
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_minos.Length);
			// After the Int32 count each Mino is cast to a single byte.
			w.Write (Array.ConvertAll (m_minos, delegate(Mino m) {
				return (byte)m;
			}));
		}
	}
	
	/// <summary>
	/// Carries every NetConfig field so both ends share the same timing and buffer limits.
	/// </summary>
	public class PkgNetConfig : Pkg
	{
		public NetConfig m_netConfig;// NetConfig
		
		public PkgNetConfig () : base(ID.NetConfig)
		{
		}
		
		public PkgNetConfig (NetConfig nc) : base(ID.NetConfig)
		{
			m_netConfig = nc;
		}
		
		protected override void PartialRead (BinaryReader r)
		{
			// A fresh NetConfig starts from its defaults, all of which are overwritten here.
			m_netConfig = new NetConfig ();
			// Read in the same order PartialWrite emits them: one double and four Int32 values, 24
			// bytes.
			m_netConfig.m_tetrisDelay = r.ReadDouble ();
			m_netConfig.m_minoBufCapacity = r.ReadInt32 ();
			m_netConfig.m_minoReqLine = r.ReadInt32 ();
			m_netConfig.m_holeBufCapacity = r.ReadInt32 ();
			m_netConfig.m_holeReqLine = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (BinaryWriter w)
		{
			w.Write (m_netConfig.m_tetrisDelay);
			w.Write (m_netConfig.m_minoBufCapacity);
			w.Write (m_netConfig.m_minoReqLine);
			w.Write (m_netConfig.m_holeBufCapacity);
			w.Write (m_netConfig.m_holeReqLine);
		}
	}
	
	/// <summary>
	/// Periodic snapshot of the moving piece, sent by Start and applied by Proxy.
	/// </summary>
	public class PkgTetris : Pkg
	{
		public double m_playtime;// Playtime from starting a game
		public Tetris m_tetris;// Tetris
	
		public PkgTetris () : base(ID.Tetris)
		{
		}
		
		public PkgTetris (double playtime, Tetris tetris) : base(ID.Tetris)
		{
			m_playtime = playtime;
			m_tetris = tetris;
		}
		
		protected override void PartialRead (System.IO.BinaryReader r)
		{
			// Same layout as the start of PkgLock without the three flags: 18 bytes after the ID.
			m_playtime = r.ReadDouble ();
			m_tetris = new Tetris ();
			m_tetris.m_mino = (Mino)r.ReadByte ();
			m_tetris.m_orient = (Orient)r.ReadByte ();
			m_tetris.m_pos.m_x = r.ReadInt32 ();
			m_tetris.m_pos.m_y = r.ReadInt32 ();
		}
		
		protected override void PartialWrite (System.IO.BinaryWriter w)
		{
			w.Write (m_playtime);
			w.Write ((byte)m_tetris.m_mino);
			w.Write ((byte)m_tetris.m_orient);
			w.Write (m_tetris.m_pos.m_x);
			w.Write (m_tetris.m_pos.m_y);
		}
	}
}
