/*
 * Fades and stretches a beam mesh over m_duration seconds, then destroys its own game object.
 * Start sets the base color and starts the Animate coroutine, which each frame lerps the alpha and
 * the X scale from their from-values toward their to-values.
 */
using UnityEngine;
using System.Collections;

class Beam : MonoBehaviour
{
    public Color m_beamColor = Color.white;
    public float m_fromAlpha = 1.0f;
    public float m_toAlpha = 0.0f;

    public float m_fromScale = 1.0f;
    public float m_toScale = 1.5f;

    public float m_duration = 1.0f;

    public MeshRenderer m_renderer;

    public Transform m_transform;

    public void Start()
    {
        m_renderer.material.color = m_beamColor;
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        float acc = 0;
        while (acc < m_duration)
        {
            acc += Time.deltaTime;
            // factor passes 1 on the last frame, and Mathf.Lerp clamps it, so that frame lands on
            // the to-values. With the defaults, half a second in gives alpha 0.5 and scale 1.25.
            float factor = acc / m_duration;

            float a = Mathf.Lerp(m_fromAlpha, m_toAlpha, factor);
            float s = Mathf.Lerp(m_fromScale, m_toScale, factor);

            var c = m_renderer.material.color;
            m_renderer.material.color = new Color(c.r, c.g, c.b, a);

            m_transform.localScale = new Vector3(s, 1, 1);

            yield return 0;
        }
        Destroy(gameObject);
    }
}
