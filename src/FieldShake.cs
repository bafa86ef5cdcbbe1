/*
 * Tilts the field around the vertical axis while horizontal input is held, and pulls it back
 * toward level. Each frame the input's horizontal state pushes the angle, while a term
 * proportional to the current angle pulls it back. Changes build up in m_delta and are applied
 * only once they reach m_epsilon degrees, and then the angle is clamped to ±m_angleMax.
 */
using System;
using UnityEngine;
using TetrisModel;

class FieldShake : MonoBehaviour
{
    public Field m_field;

    public float m_velocity;
    public float m_angleMax = 30;
    public float m_resetFactor;
    public float m_epsilon = 1;

    TetrisModel.Input m_i;
    float m_delta;
    float m_angle;

    void Start()
    {
        m_i = m_field.m_model.m_input;

        m_delta = 0;
        m_angle = 0;
    }

    void Update()
    {
        float acc =
            (int)m_i.m_horiState * m_velocity -
            m_angle * m_resetFactor * Time.deltaTime;

        float delta = acc * Time.deltaTime;
        m_delta += delta;

        // Changes below epsilon are kept in m_delta rather than dropped, so slow motion still
        // takes effect once it adds up.
        if (Math.Abs(m_delta) < m_epsilon)
        {
            return;
        }

        m_angle += m_delta;

        // Snaps to exactly zero near level, so the return does not creep on forever.
        if (Math.Abs(m_angle) < m_epsilon)
        {
            m_angle = 0;
        }

        m_delta = 0;

        m_angle =
            Math.Min(
                Math.Max(-m_angleMax, m_angle),
                m_angleMax);

        Quaternion q = Quaternion.AngleAxis(m_angle, Vector3.up);

        gameObject.transform.localRotation = q;
    }
}
