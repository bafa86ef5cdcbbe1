/*
 * Each frame while a button is held, speed grows by acceleration times frame time, is clamped
 * between min and max speed, and moves the value.
 */
using System;
using UnityEngine;

class ValueFloat : ValueNumber<float>
{
    protected override void UpdateValue()
    {
        m_speed += m_accelerate * Time.deltaTime;
        m_speed = Math.Min(Math.Max(m_speed, m_minSpeed), m_maxSpeed);

        if (m_minusDown)
        {
            Value -= m_speed * Time.deltaTime;
        }

        if (m_plusDown)
        {
            Value += m_speed * Time.deltaTime;
        }
    }
}
