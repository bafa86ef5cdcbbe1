/*
 * Carries a Tuning across the network as a package tagged ID.Tuning: PartialWrite puts each field
 * into the stream as a binary value, and PartialRead rebuilds a fresh Tuning by reading the same
 * fields in exactly the same order, so both methods must change together.
 */
namespace TetrisModel.Net
{
	public class PkgTuning : Pkg
	{
		public Tuning m_tuning;
		
		/// <summary>
		/// Leaves m_tuning null until PartialRead fills it, so this constructor suits the receiving
		/// side.
		/// </summary>
		public PkgTuning() :
			base(ID.Tuning)
		{}
		
		public PkgTuning(Tuning tuning) :
			base(ID.Tuning)
		{
			m_tuning = tuning;
		}
		
		protected override void PartialRead(System.IO.BinaryReader r)
		{
			// A new Tuning is built rather than reusing one, so an earlier reference is never
			// overwritten.
			m_tuning = new Tuning();
			m_tuning.m_readyDelay = r.ReadDouble();
			m_tuning.m_preview = r.ReadInt32();
			m_tuning.m_inputSpeed.m_x = r.ReadDouble();
			m_tuning.m_inputSpeed.m_y = r.ReadDouble();
			m_tuning.m_dropSpeed.m_x = r.ReadDouble();
			m_tuning.m_dropSpeed.m_y = r.ReadDouble();
			m_tuning.m_instant = r.ReadBoolean();
			m_tuning.m_dasDelay = r.ReadDouble();
			m_tuning.m_lockDelay = r.ReadDouble();
			m_tuning.m_clearDelay = r.ReadDouble();
			m_tuning.m_minoGenType = (MinoGenType)r.ReadInt32();
			m_tuning.m_holeGenMethod = (HoleGenMethod)r.ReadInt32();
			m_tuning.m_holeGenType = (HoleGenType)r.ReadInt32();
			m_tuning.m_sync = r.ReadInt32();
		}
		
		protected override void PartialWrite(System.IO.BinaryWriter w)
		{
			w.Write(m_tuning.m_readyDelay);
			w.Write(m_tuning.m_preview);
			w.Write(m_tuning.m_inputSpeed.m_x);
			w.Write(m_tuning.m_inputSpeed.m_y);
			w.Write(m_tuning.m_dropSpeed.m_x);
			w.Write(m_tuning.m_dropSpeed.m_y);
			w.Write(m_tuning.m_instant);
			w.Write(m_tuning.m_dasDelay);
			w.Write(m_tuning.m_lockDelay);
			w.Write(m_tuning.m_clearDelay);
			// Enums are written as Int32 and cast back on read, so their numeric values must match
			// on both ends.
			w.Write((int)m_tuning.m_minoGenType);
			w.Write((int)m_tuning.m_holeGenMethod);
			w.Write((int)m_tuning.m_holeGenType);
			w.Write(m_tuning.m_sync);
		}
	}
}
