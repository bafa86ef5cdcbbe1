/*
 * Moves the falling piece once per frame through a chain of calls. The robot may set input first;
 * then a hard drop or hold request ends the state. Otherwise DoDrop applies rotation, then
 * horizontal and gravity movement, then the lock delay. Movement comes from tuning speeds, carries
 * fractional cells between frames in m_remain and is clipped by collision checks. A piece that
 * rests long enough locks and goes to Paste. Otherwise its position may be sent to the peer at a
 * throttled rate, and the state yields.
 */
using System;
using Common;

namespace TetrisModel.GameState {
    public class Drop : State {
        Model m_model;
        /// <summary>
        /// Sub-cell movement not yet applied, carried to the next frame.
        /// </summary>
        DVec2 m_remain;

        /// <summary>
        /// Time each direction has been held, for the auto-shift delay. They start from the
        /// constructor's arguments rather than zero.
        /// </summary>
        double m_rightDelayAcc;
        double m_leftDelayAcc;
        double m_lockDelayAcc;
        double m_pkgTetrisDelayAcc;

        /// <summary>
        /// Copy of the piece at the last throttled check; null until the first one.
        /// </summary>
        Tetris m_pkgTetrisPrev;

        public Drop(Model model, double leftDelayAcc, double rightDelayAcc) {
            this.m_model = model;
            this.m_remain = new DVec2(0, 0);

            this.m_leftDelayAcc = leftDelayAcc;
            this.m_rightDelayAcc = rightDelayAcc;
            this.m_lockDelayAcc = 0d;
            this.m_pkgTetrisDelayAcc = 0d;

            var situation = m_model.m_situation;
            // The last-move flags describe only moves made while in this state.
            situation.m_rotatedLastMove = false;
            situation.m_wallKickedLastMove = false;
        }

        public override void Update() {
            Robot();
        }

        void Robot() {
            var robot = m_model.m_robot;
            if (robot != null) {
                robot.Drop(m_model, m_deltaTime);
            }

            HardDrop();
        }

        void HardDrop() {
            var input = m_model.m_input;
            if (input.m_vertState == Input.VertState.HardDrop) {
                input.m_vertState = Input.VertState.Idle;
                m_next = new HardDrop(m_model);
                return;
            }

            Hold();
        }

        void Hold() {
            var situation = m_model.m_situation;
            var input = m_model.m_input;
            var output = m_model.m_output;
            if (input.m_holdState == Input.HoldState.Hold) {
                input.m_holdState = Input.HoldState.Idle;
                // A refused hold reports HoldFail, and the drop still goes on this frame.
                if (situation.m_canHold) {
                    m_next = new Hold(m_model);
                    return;
                }
                Tools.SafeApply(output.m_onBehave, TetrisModel.BehaveType.HoldFail);
            }

            DoDrop();
        }

        /// <summary>
        /// Returns the piece after any pending rotation and consumes the request. The rotated copy
        /// is moved to the current position plus each wall-kick offset in order, and the first
        /// place the lock table accepts wins. Index 0 counts as a plain rotation, and a later index
        /// as a wall kick. If no offset fits, the unrotated piece is returned and rotated is false.
        /// </summary>
        Tetris Rotate(out bool rotated, out bool wallKicked) {
            var s = m_model.m_situation;
            var input = m_model.m_input;
            var t = s.m_tetris;

            if (input.m_rotateState == Input.RotateState.Idle) {
                rotated = false;
                wallKicked = false;
                return t;
            }

            Tetris rot = null;
            Vec2[] wallKick = null;
            RotateWallkick(t, input.m_rotateState, out rot, out wallKick);

            input.m_rotateState = Input.RotateState.Idle;

            int i = Array.FindIndex(wallKick, p => { rot.m_pos = t.m_pos + p; return s.m_lockTable.Valid(rot); });
            rotated = i >= 0;
            wallKicked = i > 0;
            return i != -1 ? rot : t;
        }

        void RotateWallkick(Tetris t, Input.RotateState state, out Tetris rot, out Vec2[] wallKick) {
            switch (state) {
                case Input.RotateState.ClockWise:
                    rot = t.ClockWise();
                    wallKick = t.WallKickClockWise();
                    break;
                case Input.RotateState.AntiClockWise:
                    rot = t.AntiClockWise();
                    wallKick = t.WallKickAntiClockWise();
                    break;
                case Input.RotateState.Around:
                    rot = t.Around();
                    wallKick = t.WallKickAround();
                    break;
                default:
                    rot = null;
                    wallKick = null;
                    break;
            }
        }

        /// <summary>
        /// Horizontal speed starts only after a direction has been held longer than the auto-shift
        /// delay, and holding one direction zeroes the other's timer. Example: with a delay of 0.12
        /// and frames of 0.05, holding left moves on the third frame, when the total reaches 0.15.
        /// Gravity always pulls down, and soft drop adds the input speed on top.
        /// </summary>
        DVec2 Velocity() {
            var tuning = m_model.m_tuning;
            var input = m_model.m_input;
            DVec2 v = new DVec2(0.0, 0.0);

            switch (input.m_horiState) {
                case Input.HoriState.Idle:
                    m_leftDelayAcc = 0.0;
                    m_rightDelayAcc = 0.0;
                    break;
                case Input.HoriState.Left:
                    m_rightDelayAcc = 0.0;

                    m_leftDelayAcc += m_deltaTime;
                    if (m_leftDelayAcc > tuning.m_dasDelay) {
                        v.m_x -= tuning.m_inputSpeed.m_x + tuning.m_dropSpeed.m_x;
                    }
                    break;
                case Input.HoriState.Right:
                    m_leftDelayAcc = 0.0;

                    m_rightDelayAcc += m_deltaTime;
                    if (m_rightDelayAcc > tuning.m_dasDelay) {
                        v.m_x += tuning.m_inputSpeed.m_x + tuning.m_dropSpeed.m_x;
                    }
                    break;
            }

            if (input.m_vertState == Input.VertState.SoftDrop) {
                v.m_y -= tuning.m_inputSpeed.m_y;
            }

            v.m_y -= tuning.m_dropSpeed.m_y;

            return v;
        }

        /// <summary>
        /// Turns velocity times frame time into whole cells and keeps the rest in m_remain, so slow
        /// speeds still move once the rest builds up. The tap step from input is added as its
        /// integer value and then cleared. Any component that points into a blocked cell directly
        /// left, right or below is set to zero.
        /// </summary>
        Vec2 Displacement() {
            var input = m_model.m_input;
            DVec2 v = Velocity();
            DVec2 d = m_remain + (double)m_deltaTime * v;
            Vec2 r = new Vec2(d);

            m_remain = d - new DVec2(r);

            r.m_x += (int)input.m_horiStepState;
            input.m_horiStepState = Input.HoriStepState.Idle;

            var situation = this.m_model.m_situation;
            var tetris = situation.m_tetris;

            var slip = tetris.Clone() as Tetris;

            slip.m_pos.m_x = tetris.m_pos.m_x - 1;
            bool left = situation.m_lockTable.Valid(slip);
            slip.m_pos.m_x = tetris.m_pos.m_x + 1;
            bool right = situation.m_lockTable.Valid(slip);
            slip.m_pos.m_x = tetris.m_pos.m_x;
            slip.m_pos.m_y = tetris.m_pos.m_y - 1;
            bool bottom = situation.m_lockTable.Valid(slip);
            if (!left && r.m_x < 0) { r.m_x = 0; }
            if (!right && r.m_x > 0) { r.m_x = 0; }
            if (!bottom && r.m_y < 0) { r.m_y = 0; }
            return r;
        }

        /// <summary>
        /// Walks the Bresenham line from the current position to the target. It returns the point
        /// just before the first one the bit board rejects, or the target if none is rejected. If
        /// the first point is rejected, an upward target is retried as a straight vertical move,
        /// and any other target leaves the piece where it is.
        /// </summary>
        Vec2 Move(Vec2 targetPos) {
            var situation = m_model.m_situation;
            if (situation.m_tetris.m_pos == targetPos) {
                return targetPos;
            }

            var plot = Bresenham.Plot(situation.m_tetris.m_pos, targetPos);

            Func<Vec2, bool> pred = (p) => {
                var t = situation.m_tetris.Clone() as Tetris;
                t.m_pos = p;
                return !situation.m_boardBit.Valid(t);
            };
            int index = Array.FindIndex(plot, p => pred(p));
            if (index == 0) {
                if (situation.m_tetris.m_pos.m_y < targetPos.m_y) {
                    return Move(new Vec2(situation.m_tetris.m_pos.m_x, targetPos.m_y));
                } else {
                    return situation.m_tetris.m_pos;
                }
            }
            return index != -1 ? plot[index - 1] : plot[plot.Length - 1];
        }

        void Behave(bool hori, bool horied, bool softdropped, bool rotate, bool rotated, bool moved) {
            var output = m_model.m_output;
            if (output.m_onBehave == null) { return; }

            if (horied) {
                output.m_onBehave(BehaveType.Hori);
            }

            if (!horied && hori) {
                output.m_onBehave(BehaveType.HoriFail);
            }

            if (softdropped) {
                output.m_onBehave(BehaveType.SoftDrop);
            }

            if (rotated) {
                output.m_onBehave(BehaveType.Rotate);
            }

            if (!rotated && rotate) {
                output.m_onBehave(BehaveType.RotateFail);
            }
        }

        /// <summary>
        /// Rotation flags stay set until the piece moves, so at lock time they tell whether the
        /// last action was a rotation or a wall kick. PkgLock sends them to the peer.
        /// </summary>
        void LastMove(bool moved, bool rotated, bool wallKicked) {
            var situation = m_model.m_situation;

            if (rotated) { situation.m_rotatedLastMove = true; }
            
            if (wallKicked) { situation.m_wallKickedLastMove = true; }

            if (moved) { situation.m_rotatedLastMove = false; situation.m_wallKickedLastMove = false; }
        }

        void DoDrop() {
            var situation = m_model.m_situation;
            var input = m_model.m_input;

            // In instant mode the piece snaps to its resting position before rotation and
            // movement.
            if (m_model.m_tuning.m_instant) {
                situation.m_tetris.m_pos = situation.m_lockTable.Lock(situation.m_tetris);
            }

            bool rotate = input.m_rotateState != Input.RotateState.Idle;
            bool rotated, wallKicked;
            situation.m_tetris = Rotate(out rotated, out wallKicked);

            bool hori = input.m_horiStepState != Input.HoriStepState.Idle;
            // Rotation happens first, so movement starts from the rotated piece.
            var newPos = Move(situation.m_tetris.m_pos + Displacement());
            var d = newPos - situation.m_tetris.m_pos;
            situation.m_tetris.m_pos = newPos;
            bool moved = (d.m_x != 0 || d.m_y != 0);

            Behave(hori, d.m_x != 0, d.m_y != 0, rotate, rotated, moved);

            LastMove(moved, rotated, wallKicked);
            LockDelay(moved, rotated);
        }

        /// <summary>
        /// The piece counts as resting when the lock table's landing position equals its current
        /// position. Moving, rotating or not resting resets the timer, reporting an interrupt if
        /// time had built up; resting adds the frame time. Example: with a lock delay of 0.25 and
        /// frames of 0.1, the piece locks on the third resting frame, at about 0.3.
        /// </summary>
        void LockDelay(bool moved, bool rotated) {
            var situation = m_model.m_situation;
            var tuning = m_model.m_tuning;
            var output = m_model.m_output;

            var lockable = situation.m_lockTable.Lock(situation.m_tetris) == situation.m_tetris.m_pos;
            if (moved || rotated || !lockable) {
                if (m_lockDelayAcc > 0) {
                    Tools.SafeApply(output.m_onLockDelay, LockDelayType.Interrupt, m_lockDelayAcc, tuning.m_lockDelay);
                }
                m_lockDelayAcc = 0d;
            } else {
                m_lockDelayAcc += m_deltaTime;
                Tools.SafeApply(output.m_onLockDelay, LockDelayType.Accumulate, m_lockDelayAcc, tuning.m_lockDelay);
            }
      
            if (m_lockDelayAcc > tuning.m_lockDelay) {
                Tools.SafeApply(output.m_onLockDelay, LockDelayType.Lock, m_lockDelayAcc, tuning.m_lockDelay);

                Tools.SafeApply(m_model.m_output.m_onBehave, TetrisModel.BehaveType.Lock);

                PkgLock();
            } else {
                PkgTetris();
            }
        }

        /// <summary>
        /// Sends the final position with the hard-drop flag false and the last-move flags, then
        /// goes to Paste.
        /// </summary>
        void PkgLock() {
            var situation = m_model.m_situation;

            var net = m_model.m_net;
            if (net != null) {
                net.m_send(new Net.PkgLock(m_model.m_playTime, situation.m_tetris, false, situation.m_rotatedLastMove, situation.m_wallKickedLastMove));
            }

            m_next = new Paste(m_model);
        }

        /// <summary>
        /// At most once per net tetris delay, sends the piece position if it differs from the copy
        /// saved at the last check, then saves a clone for the next check.
        /// </summary>
        void PkgTetris() {
            var net = m_model.m_net;
            if (net != null) {
                m_pkgTetrisDelayAcc += m_deltaTime;
                if (m_pkgTetrisDelayAcc > net.m_netConfig.m_tetrisDelay) {
                    m_pkgTetrisDelayAcc = 0;

                    var t = m_model.m_situation.m_tetris;
                    if (m_pkgTetrisPrev == null || t != m_pkgTetrisPrev) {
                        net.m_send(new Net.PkgTetris(m_model.m_playTime, t));
                    }

                    m_pkgTetrisPrev = t.Clone() as Tetris;
                }
            }

            Delay();
        }

        /// <summary>
        /// Play time advances only on frames where the piece stays in Drop.
        /// </summary>
        void Delay() {
            m_model.m_playTime += m_deltaTime;
            m_next = this;
            m_yield = 1;
        }
    }
}
