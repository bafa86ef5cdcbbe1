/*
 * Server side of a networked versus game: it owns the piece and hole generators and splits each
 * one with Tee into two streams, with index 0 drawn by the local game and index 1 sent to the
 * client. On the main model's init it sends a full buffer of pieces and holes, followed by Ready.
 * Later client requests are answered from the client streams.
 */
namespace TetrisModel.Game
{
    using System;
    using TetrisModel.Net;

    public class NetServer : NetVersus
    {
        private Func<Mino> m_serverMinoGen;
        private Func<Mino> m_clientMinoGen;
        private Func<byte> m_serverHoleGen;
        private Func<byte> m_clientHoleGen;

        public NetServer(GameConfig gc, Action<Pkg> send) : base(gc, send)
        {
            this.ResetGen();
            this.m_modelMain.m_output.m_onInit += this.Init;
        }

        private void Init()
        {
            Mino[] minos = new Mino[this.m_gc.m_netConfig.m_minoBufCapacity];
            for (int i = 0; i != minos.Length; i++)
            {
                minos[i] = this.m_clientMinoGen();
            }
            this.m_send(new PkgMinoResp(minos));
            byte[] holes = new byte[this.m_gc.m_netConfig.m_holeBufCapacity];
            for (int j = 0; j != holes.Length; j++)
            {
                holes[j] = this.m_clientHoleGen();
            }
            this.m_send(new PkgHoleResp(holes));
            // Ready goes out only after both buffers have been sent.
            this.m_send(new Pkg(Pkg.ID.Ready));
        }

        private void ResetGen()
        {
            // Both streams come from a single generator built from the tuning's type.
            Tee<Mino>[] minoGens = Tee<Mino>.Create(MinoGenMgr.Create(this.m_gc.m_tuning.m_minoGenType), 2);
            this.m_serverMinoGen = minoGens[0].Gen;
            this.m_clientMinoGen = minoGens[1].Gen;
            Tee<byte>[] holeGens = Tee<byte>.Create(HoleGenMgr.Create(this.m_gc.m_tuning.m_holeGenType), 2);
            this.m_serverHoleGen = holeGens[0].Gen;
            this.m_clientHoleGen = holeGens[1].Gen;
        }

        protected override void DoReset()
        {
            // New streams are created before base.DoReset runs.
            this.ResetGen();
            base.DoReset();
        }

        protected override byte HoleGen()
        {
            return this.m_serverHoleGen();
        }

        protected override Mino MinoGen()
        {
            return this.m_serverMinoGen();
        }

        protected override void RecvHole(PkgHoleReq p)
        {
            // Request counts are clamped to 0..capacity, e.g. with capacity 32 a request for 50
            // sends 32 and a request for -3 sends an empty array.
            int count = Math.Max(0, Math.Min(p.m_count, this.m_gc.m_netConfig.m_holeBufCapacity));
            byte[] holes = new byte[count];
            for (int i = 0; i != count; i++)
            {
                holes[i] = this.m_clientHoleGen();
            }
            this.m_send(new PkgHoleResp(holes));
        }

        protected override void RecvMino(PkgMinoReq p)
        {
            int count = Math.Max(0, Math.Min(p.m_count, this.m_gc.m_netConfig.m_minoBufCapacity));
            Mino[] minos = new Mino[count];
            for (int i = 0; i != count; i++)
            {
                minos[i] = this.m_clientMinoGen();
            }
            this.m_send(new PkgMinoResp(minos));
        }

        /// <summary>
        /// Unlike the client, the server does not reply to Ready.
        /// </summary>
        protected override void RecvReady(Pkg p)
        {
            this.m_modelMain.m_net.Push(p);
            this.m_modelSecondary.m_net.Push(p);
        }
    }
}
