/*
 * Spins the object about its local Y axis at m_speed per second. It applies the turn only once the
 * built-up angle reaches m_angleEpsilon.
 */
using UnityEngine;

using C = Common;

/// <summary>
/// Rotate this object over Y axis.
/// </summary>
public class Rotate : MonoBehaviour {
    public float m_angleEpsilon;
    public float m_speed;

    private float m_angle;
    private float m_delta;

    /// <summary>
    /// Setting Angle also writes localRotation. The getter returns the stored value, not the
    /// transform's.
    /// </summary>
    public float Angle {
        get { return m_angle; }
        set {
            m_angle = value;
            Quaternion r = C.UTools.AngleY2Quaternion(m_angle);
            this.transform.localRotation = r;
        }
    }

    void Update() {
        m_delta += m_speed * Time.deltaTime;
        // At speed 90 with epsilon 3 and 60 fps, each frame adds 1.5, so the object turns 3 every
        // second frame.
        if (m_delta < m_angleEpsilon) { return; }
        Angle += m_delta;
        m_delta = 0;
    }
}
