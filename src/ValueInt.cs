/*
 * Integer hold-to-change control. Acceleration and speed per frame are fractional, so each is
 * rounded to whole steps and the leftover is carried to the next frame. This lets slow rates still
 * move the value over several frames.
 */
using System;
using UnityEngine;

class ValueInt : ValueNumber<int>
{
    /// <summary>
    /// Carried rounding remainders for acceleration and value. They persist between presses.
    /// </summary>
    float m_accRemain;
    float m_remain;

    protected override void UpdateValue()
    {
        // 加速度
        {
            // 加速度でspeedを加算 変換で発生した誤差は次に繰り越す
            var acc = m_accelerate * Time.deltaTime + m_accRemain;

            // quantize by rounding, [0.8, -0.3, 0.6, -1.2] -> [1, 0, 1, -1], remainder: [-0.2, -0.3, -0.4, -0.2]
            var roundedAcc = Mathf.Round(acc);
            m_accRemain = acc - roundedAcc;

            m_speed += (int)roundedAcc;
            m_speed = Math.Min(Math.Max(m_speed, m_minSpeed), m_maxSpeed);
        }

        // 速度
        {
            // 速度で値を更新 変換で発生した誤差は次に繰り越す
            var speed = m_speed * Time.deltaTime + m_remain;

            // quantize by rounding, [0.8, -0.3, 0.6, -1.2] -> [1, 0, 1, -1], remainder: [-0.2, -0.3, -0.4, -0.2]
            var roundedSpeed = Mathf.Round(speed);
            m_remain = speed - roundedSpeed;

            if (m_minusDown)
            {
                Value -= (int)roundedSpeed;
            }

            if (m_plusDown)
            {
                Value += (int)roundedSpeed;
            }
        }
    }
}
