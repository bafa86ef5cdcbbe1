/*
 * Eases a bar's height toward the input's junk amount plus 0.1. Each frame it moves by the
 * remaining gap times m_speed times the frame time, so with speed 20 at 60 fps it closes about a
 * third of the gap per frame.
 */
using TetrisModel;
using UnityEngine;

class Junk : MonoBehaviour
{
    public Field m_field;
    public GameObject m_junkBar;

    public float m_speed = 20f;
    public float m_alpha = 0.2f;

    float m_junk = 0.1f;

    void Update()
    {
        TetrisModel.Input i = m_field.m_model.m_input;
        float junk = i.m_junk + 0.1f;

        float junkV = (junk - m_junk) * m_speed;

        m_junk += junkV * Time.deltaTime;

        Vector3 v = m_junkBar.transform.localScale;

        m_junkBar.transform.localScale = new Vector3(v.x, m_junk, v.z);
    }
}
