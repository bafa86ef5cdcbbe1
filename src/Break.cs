/*
 * Animates one broken-cell effect. After m_wait seconds it scales uniformly through keyframes,
 * where m_times holds the key times and m_sizes the scale at each key, and then it destroys
 * itself. m_times needs at least two entries, and m_sizes needs at least as many entries as
 * m_times.
 */
using UnityEngine;
using System.Collections;

class Break : MonoBehaviour
{
    public float[] m_times;
    public float[] m_sizes;

    public float m_wait;

    public Color m_color = Color.white;

    void Start()
    {
        MeshRenderer mr = GetComponentInChildren<MeshRenderer>();
        mr.material.color = m_color;

        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        yield return new WaitForSeconds(m_wait);
        int i = 0;

        float acc = 0;

        while (true)
        {
            acc += Time.deltaTime;

            // Advances at most one keyframe per frame, and the loop exits once the index reaches
            // the last key.
            if (m_times[i+1] < acc)
            {
                ++i;
            }
            if (m_times.Length <= i+1)
            {
                break;
            }

            // Example: times {0, 0.2} and sizes {1, 0} at acc 0.1 give a factor of 0.5 and a scale
            // of 0.5.
            float factor = (acc - m_times[i]) / (m_times[i+1] - m_times[i]);
            float s = Mathf.Lerp(m_sizes[i], m_sizes[i+1], factor);

            transform.localScale = new Vector3(s, s, s);

            yield return 0;
        }
        Destroy(gameObject);
    }
}
