/*
 * A stopwatch that adds up millisecond spans from Environment.TickCount over Start/Stop pairs.
 * Wrap times a single call.
 */
using System;

namespace Common {
    public class Ticker {
        private int m_start;
        private int m_elapsed;

        public Ticker() {
            m_start = 0;
            m_elapsed = 0;
        }

        public void Start() {
            m_start = Environment.TickCount;
        }

        public void Stop() {
            // The int subtraction stays correct across a TickCount wraparound. Each Stop must
            // follow its own Start, or a span is counted twice.
            m_elapsed += Environment.TickCount - m_start;
        }

        public R Wrap<R>(Func<R> func) {
            this.Start();
            // If func throws, Stop is skipped and that span is not counted.
            R r = func.Invoke();
            this.Stop();
            return r;
        }

        public void Wrap(Action func) {
            this.Start();
            func.Invoke();
            this.Stop();
        }

        public int Elapsed() { return m_elapsed; }
    }
}
