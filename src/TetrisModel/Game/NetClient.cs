/*
 * Client side of a networked versus game: pieces and hole columns come from buffers that the
 * server fills through RecvMino and RecvHole. When a buffer drops below its request line, the
 * generator asks the server for enough to refill it to capacity. When a buffer is empty, it falls
 * back to a local generator of the configured type. A Ready packet from the server is passed to
 * both models and answered with Ready.
 */
namespace TetrisModel.Game
{
    using System;
    using TetrisModel.Net;

    public class NetClient : NetVersus
    {
        private Buf<Mino> m_minoGenBuf;
        private Buf<byte> m_holeGenBuf;
        private Func<Mino> m_minoGenFallback;
        private Func<byte> m_holeGenFallback;

        public NetClient(GameConfig gc, Action<Pkg> send) : base(gc, send)
        {
            this.ResetGen();
        }

        private void ResetGen()
        {
            this.m_minoGenBuf = new Buf<Mino>(this.m_gc.m_netConfig.m_minoBufCapacity);
            this.m_holeGenBuf = new Buf<byte>(this.m_gc.m_netConfig.m_holeBufCapacity);
            this.m_minoGenFallback = MinoGenMgr.Create(this.m_gc.m_tuning.m_minoGenType);
            this.m_holeGenFallback = HoleGenMgr.Create(this.m_gc.m_tuning.m_holeGenType);
        }

        protected override void DoReset()
        {
            // Generators are rebuilt before base.DoReset runs, so the reset starts with empty
            // buffers.
            this.ResetGen();
            base.DoReset();
        }

        protected override byte HoleGen()
        {
            if (this.m_holeGenBuf.Size < this.m_gc.m_netConfig.m_holeReqLine)
            {
                // Asks for capacity minus size, e.g. capacity 32 and size 5 requests 27. The
                // request goes out before the value is taken.
                this.m_send(new PkgHoleReq(this.m_holeGenBuf.Capacity - this.m_holeGenBuf.Size));
            }
            return ((this.m_holeGenBuf.Size == 0) ? this.m_holeGenFallback() : this.m_holeGenBuf.Gen());
        }

        protected override Mino MinoGen()
        {
            if (this.m_minoGenBuf.Size < this.m_gc.m_netConfig.m_minoReqLine)
            {
                this.m_send(new PkgMinoReq(this.m_minoGenBuf.Capacity - this.m_minoGenBuf.Size));
            }
            return ((this.m_minoGenBuf.Size == 0) ? this.m_minoGenFallback() : this.m_minoGenBuf.Gen());
        }

        protected override void RecvHole(PkgHoleResp p)
        {
            this.m_holeGenBuf.Fill(p.m_holes);
        }

        protected override void RecvMino(PkgMinoResp p)
        {
            this.m_minoGenBuf.Fill(p.m_minos);
        }

        protected override void RecvReady(Pkg p)
        {
            this.m_modelMain.m_net.Push(p);
            this.m_modelSecondary.m_net.Push(p);
            this.m_send(new Pkg(Pkg.ID.Ready));
        }
    }
}
