/*
 * Turns a searched Strategy into input states over time. Brain produces the strategies. Each Start
 * or Drop call adds elapsed time, and once the execute delay passes, it pops the next Step and its
 * next Command and sets the matching rotate, horizontal or vertical input on the model. Prepare
 * runs before a piece is driven, and it searches again when no plan is left or the previous plan
 * did not finish. RobotConfig and LevelConfig hold the tuning for the robot and for each search
 * level.
 */
using System;
using Common;


namespace TetrisModel.AI
{
    public class Robot
    {
        public Robot(RobotConfig config)
        {
            m_brain = new Brain(config);
            m_executeDelay = config.m_executeDelay;
            // Starting the accumulator at the delay lets the first Execute with a positive dt act
            // at once.
            m_executeDelayAcc = m_executeDelay;
        }

        public void Reset()
        {
            m_brain.Reset();
            m_st = null;
            m_step = null;
            m_c = null;
        }

        public void Prepare(Model model)
        {
            // A command still pending or left in the step means the last plan did not complete, so
            // the oops callback fires and Brain searches afresh.
            var fast = m_c != null || (m_step != null && m_step.m_cs != null);
            if (fast) Tools.SafeApply(model.m_output.m_onAIOops);
            if (fast || m_st == null || m_st.m_steps == null) m_brain.Search(model);
            m_step = null;
            m_c = null;
            m_executeDelayAcc = m_executeDelay;
        }

        public void Start(Model model, double dt)
        {
            Execute(model, dt);
        }

        public void Drop(Model model, double dt)
        {
            Execute(model, dt);
        }

        private void Execute(Model model, double dt)
        {
            m_model = model;

            m_executeDelayAcc += dt;
            // m_executeDelayPrev keeps the real elapsed interval, so the drop distance per tick
            // can be estimated from it.
            if (m_executeDelayAcc > m_executeDelay)
            {
                m_executeDelayPrev = m_executeDelayAcc;
                m_executeDelayAcc = 0;
                Parse();
            }
        }

        private void PopStrategy()
        {
            // A strategy with steps left is kept; otherwise the latest one from Brain is taken,
            // which may be null.
            if (m_st != null && m_st.m_steps != null)
                return;
            m_st = m_brain.St;
        }

        private void PopStep()
        {
            if (m_step != null)
                return;

            PopStrategy();
            if (m_st == null || m_st.m_steps == null)
                return;

            // 复制: Brain 在线程池里重放同一个 Step
            Step step = m_st.m_steps.Car();
            m_step = new Step(step.m_locked, step.m_cs, step.m_hold);
            m_st.m_steps = m_st.m_steps.Cdr();
        }

        private void PopCommand()
        {
            if (m_c != null)
                return;

            if (m_step == null || m_step.m_cs == null)
                return;

            m_c = m_step.m_cs.Car();
            m_step.m_cs = m_step.m_cs.Cdr();
        }

        private void Parse()
        {
            PopStep();
            if (m_step == null)
                return;

            Input input = m_model.m_input;

            if (m_step.m_hold)
            {
                input.m_holdState = Input.HoldState.Hold;
                Step hold = new Step(m_step.m_locked, m_step.m_cs, false);
                // Presses hold this tick and pushes a non-hold copy of the same step back to the
                // front, so the placement runs on the swapped piece from the next tick.
                m_st.m_steps = LList<Step>.Cons(hold, m_st.m_steps);
                m_step = null;
                return;
            }

            ParseCommand();
        }

        private void ParseCommand()
        {
            PopCommand();
            if (m_c == null)
                return;

            Situation s = m_model.m_situation;
            Tetris current = s.m_tetris;
            // With commands left, the goal for the current command is the start position of the
            // next one; on the last command it is the locked position.
            Tetris target = m_step.m_cs == null ? m_step.m_locked : m_step.m_cs.Car().m_from;
            switch (m_c.m_type)
            {
                case Command.Type.Drop: ParseCommandDrop(current, target); break;
                case Command.Type.Hori: ParseCommandHori(current, target); break;
                case Command.Type.Rotate:
                case Command.Type.RotateKicked: ParseCommandRotate(current, target); break;
            }
        }

        private void ParseCommandDrop(Tetris current, Tetris target)
        {
            Input input = m_model.m_input;
            if (m_step.m_cs == null)
            {
                input.m_vertState = Input.VertState.HardDrop;
                m_c = null;
                return;
            }

            int y = current.m_pos.m_y;
            // Shifts the target by the junk rows added since the strategy was made.
            int targetY = target.m_pos.m_y + (m_model.m_junk - m_st.m_junk);
            Tuning tuning = m_model.m_tuning;
            double speed = tuning.m_inputSpeed.m_y + tuning.m_dropSpeed.m_y;
            // Rows the piece may fall before the next tick, plus one. E.g. speed 20 and 0.4 s give
            // 9, and soft drop continues while the piece is at least that far above the target.
            int dropStep = (int)(speed * m_executeDelayPrev) + 1;
            if (y - targetY >= dropStep)
            {
                input.m_vertState = Input.VertState.SoftDrop;
                return;
            }

            LockTable lt = m_model.m_situation.m_lockTable;
            // Also soft drops when the target is the piece's lock position and the piece is still
            // above it, since it cannot overshoot there.
            if (targetY == lt.Lock(current).m_y && y - targetY > 0)
            {
                input.m_vertState = Input.VertState.SoftDrop;
                return;
            }

            input.m_vertState = Input.VertState.Idle;
            if (y <= targetY)
            {
                m_c = null;
                // Target reached, so the next command is handled in this same tick.
                ParseCommand();
            }
        }

        private void ParseCommandHori(Tetris current, Tetris target)
        {
            Input input = m_model.m_input;
            int x = current.m_pos.m_x;
            int targetX = target.m_pos.m_x;
            Vec2 leftUntils = target.HoriRange();
            // 多帧左按, 所以不能直接赋值
            if (x > targetX && targetX + leftUntils.m_x <= 1)
            {
                if (!input.m_leftPressed)
                    input.LeftDown();
                return;
            }
            // Assumes ten columns, so 9 is the rightmost index.
            if (targetX > x && 9 - (targetX + leftUntils.m_y) <= 1)
            {
                if (!input.m_rightPressed)
                    input.RightDown();
                return;
            }
            if (input.m_leftPressed)
                input.LeftUp();
            if (input.m_rightPressed)
                input.RightUp();
            if (x > targetX)
            {
                input.m_horiStepState = Input.HoriStepState.StepLeft;
                return;
            }
            if (x < targetX)
            {
                input.m_horiStepState = Input.HoriStepState.StepRight;
                return;
            }
            m_c = null;
            ParseCommand();
        }

        private void ParseCommandRotate(Tetris current, Tetris target)
        {
            Input input = m_model.m_input;
            // The orientation difference picks the key, e.g. target 0 from current 3 gives -3,
            // which means anticlockwise; a difference of 0 sets nothing.
            switch ((int)target.m_orient - (int)current.m_orient)
            {
                case -3: case 1: input.m_rotateState = Input.RotateState.AntiClockWise; break;
                case 3: case -1: input.m_rotateState = Input.RotateState.ClockWise; break;
                case 2: case -2: input.m_rotateState = Input.RotateState.Around; break;
            }
            if (m_step.m_cs == null)
                m_step.m_cs = new LList<Command>(new Command(Command.Type.Drop, target), null);
            // Unlike drops and shifts, the next command waits for the next tick.
            m_c = null;
        }

        private Brain m_brain;
        private Model m_model;
        private double m_executeDelay;
        private double m_executeDelayAcc;
        private double m_executeDelayPrev;
        private Strategy m_st;
        private Step m_step;
        private Command m_c;
    }

    // AI参数
    public class RobotConfig
    {
        public RobotConfig()
        {
            m_evaluatorType = EvaluatorType.Normal;
            m_executeDelay = 0.4;
            m_keepSteps = 2;
            m_searchAsync = true;
            m_searchFutureAsync = true;
        }

        public EvaluatorType m_evaluatorType; // 评估器类型
        public double m_executeDelay; // 执行间隔
        public int m_keepSteps; // 保留预读
        public bool m_searchAsync;
        public bool m_searchFutureAsync;
    }

    public class LevelConfig
    {
        public LevelConfig()
        {
            m_async = false;
            m_preCount = 6;
            m_nextCount = 3;
            m_commanderDepth = 4;
        }

        public bool m_async;
        public int m_preCount;
        public int m_nextCount;
        public int m_commanderDepth;
    }
}
