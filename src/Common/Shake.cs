/*
 * A base behaviour that moves a value back and forth between m_lower and m_upper at m_speed per
 * second and hands it to UpdateShake. It passes the value on only once the built-up step reaches
 * m_epsilon, so updates come in discrete steps.
 */
using UnityEngine;

namespace Common {
    // semi-continued update
    public class Shake : MonoBehaviour {
        public float m_start;
        public float m_speed;

        public float m_lower;
        public float m_upper;
        public float m_epsilon;

        private float m_range;

        private float m_t;
        private float m_delta;

        void Start() {
            m_range = m_upper - m_lower;
            m_t = m_start - m_lower;
            // Sets the pending step in proportion to the start offset. A start at m_upper gives
            // m_delta = m_epsilon, so the first frame already updates.
            m_delta = m_t / m_range * m_epsilon;
        }

        void Update() {
            m_delta += Time.deltaTime * m_speed;
            if (m_delta < m_epsilon) { return; }
            m_t += m_delta;
            m_delta = 0;
            // m_t runs from -range to range, and the absolute value turns it into a triangle wave.
            // With lower 1 and upper 3, m_t passing 2 resets to -2, which gives 3, falls to 1 at
            // m_t = 0, then climbs back to 3.
            if (m_t > m_range) { m_t = -m_range; }
            UpdateShake(Mathf.Abs(m_t) + m_lower);
        }

        protected virtual void UpdateShake(float t) { }
    }
}
