/*
 * Runs a networked two-player match. The main model is played here through a Local-role net link,
 * and the secondary model mirrors the opponent through a Proxy-role link fed by incoming packets.
 * Events from the main model (wait, junk sent, loss) become packets to the peer. Recv turns
 * incoming packets into state changes or queues them for the proxy. Pause, Resume and Reset run a
 * two-sided handshake in m_state, so a peer acts only once both sides have asked. Subclasses
 * supply the piece and hole sources and may handle ready, piece and hole request packets.
 */
using System;
using Common;
using TetrisModel.Net;

namespace TetrisModel.Game {
    public abstract class NetVersus : Game {
        /// <summary>
        /// Sends a packet to the peer. The same delegate is handed to both Net links and is also
        /// used directly by the handshake and the output events.
        /// </summary>
        protected Action<Pkg> m_send;

        /// <summary>
        /// Handshake state. Local* means this side asked and is waiting for the peer. Remote* means
        /// the peer asked and is waiting for this side. The plain values mean both sides agree.
        /// </summary>
        private enum State {
            Resume,
            LocalResume,
            RemoteResume,
            Pause,
            LocalPause,
            RemotePause,
            Reset,
            LocalReset,
            RemoteReset
        }

        private State m_state;
        /// <summary>
        /// Set by the main model's game-over event and cleared by DoReset. Reset uses it to decide
        /// whether the main machine still has to be forced into Lose.
        /// </summary>
        private bool m_gameover;

        public NetVersus(GameConfig gc, Action<Pkg> send)
        : base(gc) {
            m_send = send;
            m_modelMain = new Model();
            m_modelSecondary = new Model();
            
            m_modelMain.m_tuning = m_gc.m_tuning;
            m_modelSecondary.m_tuning = m_gc.m_tuning;

            // Must come after both models exist, since it writes a generator into each.
            ResetGen();

            // net
            m_modelMain.m_net = new Net.Net(m_gc.m_netConfig, Role.Local, m_send);
            m_modelSecondary.m_net = new Net.Net(m_gc.m_netConfig, Role.Proxy, m_send);

            // output
            m_modelMain.m_output.m_onWait += () => m_send(new Pkg(Pkg.ID.Sync));
            // Junk is added to the local mirror of the opponent as well as sent, so the proxy
            // model's pending junk follows what the peer receives.
            m_modelMain.m_output.m_onSendJunk += (junk) => {
                m_modelSecondary.m_input.AddJunk(junk);
                m_send(new PkgJunk(junk));
            };
            // Losing here tells the peer it won; RecvWin handles that packet on the other side.
            m_modelMain.m_output.m_onLose += () => m_send(new Pkg(Pkg.ID.Win));
            m_modelMain.m_output.m_onGameOver += () => m_gameover = true;
            
            // syncable
            m_modelMain.m_syncable = true;
            m_modelSecondary.m_syncable = false;

            // machine
            m_machineMain = new StateMachine(new GameState.Init(m_modelMain));
            m_machineSecondary = new StateMachine(new GameState.Init(m_modelSecondary));

            // state
            m_state = State.Resume;
            m_gameover = false;
        }

        /// <summary>
        /// Splits MinoGen and HoleGen with Tee into two generators each, one per model, so both
        /// boards draw from the same sources. DoReset calls it again to restart the sequences.
        /// </summary>
        void ResetGen() {
            var minoGen = Tee<Mino>.Create(MinoGen, 2);
            m_modelMain.m_minoGen = minoGen[0].Gen;
            m_modelSecondary.m_minoGen = minoGen[1].Gen;

            var holeGen = Tee<byte>.Create(HoleGen, 2);
            m_modelMain.m_holeGen = holeGen[0].Gen;
            m_modelSecondary.m_holeGen = holeGen[1].Gen;            
        }

        protected abstract Mino MinoGen();

        protected abstract byte HoleGen();

        void DoPause() {
            m_machineMain.Pause();
            m_machineSecondary.Pause();
        }

        void DoResume() {
            m_machineMain.Resume();
            m_machineSecondary.Resume();
        }

        /// <summary>
        /// Reached only once both sides have asked for a reset. It resets both models and
        /// generators, restarts both machines at Init and clears the handshake and game-over flags.
        /// </summary>
        protected virtual void DoReset() {
            m_modelMain.Reset();
            m_modelSecondary.Reset();
            ResetGen();

            m_machineMain.m_current = new GameState.Init(m_modelMain);
            m_machineSecondary.m_current = new GameState.Init(m_modelSecondary);

            m_state = State.Resume;
            m_gameover = false;
        }

        /// <summary>
        /// From Resume it asks the peer and waits in LocalPause. From RemotePause it answers and
        /// pauses both machines at once. From LocalResume it cancels the pending resume and returns
        /// to Pause without a packet. Example: A pauses (Resume to LocalPause, sends Pause); B
        /// receives it (Resume to RemotePause); B pauses (sends Pause, pauses); A receives B's
        /// packet (LocalPause to Pause, pauses). Other states ignore the call.
        /// </summary>
        public sealed override void Pause() {
            switch (m_state) {
                case State.Resume:
                    m_state = State.LocalPause;
                    m_send(new Pkg(Pkg.ID.Pause));
                    break;
                case State.RemotePause:
                    m_state = State.Pause;
                    m_send(new Pkg(Pkg.ID.Pause));
                    DoPause();
                    break;
                case State.LocalResume:
                    m_state = State.Pause;
                    break;
            }
        }

        /// <summary>
        /// Mirror of Pause. Pause goes to LocalResume and sends. RemoteResume goes to Resume,
        /// answers and resumes the machines. LocalPause goes back to Resume, withdrawing a pause
        /// the peer has not yet confirmed.
        /// </summary>
        public sealed override void Resume() {
            switch (m_state) {
                case State.Pause:
                    m_state = State.LocalResume;
                    m_send(new Pkg(Pkg.ID.Resume));
                    break;
                case State.RemoteResume:
                    m_state = State.Resume;
                    m_send(new Pkg(Pkg.ID.Resume));
                    DoResume();
                    break;
                case State.LocalPause:
                    m_state = State.Resume;
                    break;
            }
        }

        /// <summary>
        /// If the peer already asked, this answers and resets at once. Otherwise it asks the peer,
        /// ends the local game by forcing the main machine into Lose unless it is already over, and
        /// resumes the machines. The real reset then happens in RecvReset when the peer's Reset
        /// arrives.
        /// </summary>
        public sealed override void Reset() {
            if (m_state == State.RemoteReset) {
                m_state = State.Resume;
                m_send(new Pkg(Pkg.ID.Reset));
                DoReset();
            } else {
                m_state = State.LocalReset;
                m_send(new Pkg(Pkg.ID.Reset));
                if (!m_gameover) { m_machineMain.m_current = new Lose(m_modelMain); };
                DoResume();
            }
        }

        public sealed override void Update(float dt) {
            m_machineMain.Update(dt);
            m_machineSecondary.Update(dt);
        }

        /// <summary>
        /// Dispatches one incoming packet by id. Ids not listed here, such as Clear and Hold, go to
        /// the proxy model's queue, where its states pop them.
        /// </summary>
        public void Recv(Pkg p) {
            switch (p.m_id) {
                case Pkg.ID.Pause: RecvPause(); break;
                case Pkg.ID.Resume: RecvResume(); break;
                case Pkg.ID.Reset: RecvReset(); break;
                case Pkg.ID.Junk: RecvJunk(p as PkgJunk); break;
                case Pkg.ID.Win: RecvWin(); break;
                case Pkg.ID.Ready: RecvReady(p); break;
                case Pkg.ID.Sync: RecvSync(); break;
                case Pkg.ID.MinoReq: RecvMino(p as PkgMinoReq); break;
                case Pkg.ID.MinoResp: RecvMino(p as PkgMinoResp); break;
                case Pkg.ID.HoleReq: RecvHole(p as PkgHoleReq); break;
                case Pkg.ID.HoleResp: RecvHole(p as PkgHoleResp); break;
                default: RecvDefault(p); break;
            }
        }

        void RecvSync() {
            m_modelMain.m_input.m_wait = false;
        }

        /// <summary>
        /// The peer asked to pause. From Resume this is stored as RemotePause until the local Pause
        /// answers. From LocalPause both sides agree, so the machines pause now.
        /// </summary>
        void RecvPause() {
            switch (m_state) {
                case State.Resume:
                    m_state = State.RemotePause;
                    break;
                case State.LocalPause:
                    m_state = State.Pause;
                    DoPause();
                    break;
            }
        }

        /// <summary>
        /// Counterpart of RecvPause for resuming.
        /// </summary>
        void RecvResume() {
            switch (m_state) {
                case State.Pause:
                    m_state = State.RemoteResume;
                    break;
                case State.LocalResume:
                    m_state = State.Resume;
                    DoResume();
                    break;
            }
        }

        /// <summary>
        /// Completes a reset this side started. Otherwise it records the peer's request and resumes
        /// the machines until the local Reset call answers it.
        /// </summary>
        void RecvReset() {
            if (m_state == State.LocalReset) {
                m_state = State.Resume;
                DoReset();                
            } else {
                m_state = State.RemoteReset;
                DoResume();
            }
        }

        /// <summary>
        /// Junk from the peer goes into the main model's pending junk, which Clear later cancels or
        /// inserts.
        /// </summary>
        void RecvJunk(PkgJunk p) {
            m_modelMain.m_input.AddJunk(p.m_junk);
        }

        void RecvWin() {
            m_machineMain.m_current = new Win(m_modelMain);
        }

        /// <summary>
        /// These packets describe the opponent, so they are pushed to the proxy model's net queue
        /// for its states to pop.
        /// </summary>
        void RecvDefault(Pkg p) {
            m_modelSecondary.m_net.Push(p);
        }

        /// <summary>
        /// Hooks for subclasses; the base ignores these packets.
        /// </summary>
        protected virtual void RecvReady(Pkg p) { }

        protected virtual void RecvMino(PkgMinoReq p) { }
        protected virtual void RecvMino(PkgMinoResp p) { }

        protected virtual void RecvHole(PkgHoleReq p) { }
        protected virtual void RecvHole(PkgHoleResp p) { }
    }
}
