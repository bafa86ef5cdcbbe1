/*
 * Cycles through every member of enum E, showing each one's localized name and reporting each
 * change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class ValueEnum<E> : MonoBehaviour
{
    public Common.Localize.Localize m_localize;
    public Action<E> m_onValueChanged;
    E[] m_values;
    string[] m_names;
    int m_index;

    public E Value
    {
        get { return m_values[m_index]; }
        set
        {
            m_index = Array.IndexOf(m_values, value);

            TranslateApply();
        }
    }

    public void Next()
    {
        // Moves to the next index, wrapping from the last one back to 0.
        m_index = m_index + 1 == m_values.Length ? 0 : m_index + 1;

        TranslateApply();
    }

    void TranslateApply()
    {
        m_localize.m_key = m_names[m_index];
        m_localize.Translate();

        Common.Tools.SafeApply(m_onValueChanged, m_values[m_index]);
    }

    void Awake()
    {
        // GetValues and GetNames use the same ordering, so m_names[i] names m_values[i].
        m_values = Common.Tools.Map(Enum.GetValues(typeof(E)), obj => (E)obj);
        m_names = Enum.GetNames(typeof(E));
    }
}

/// <summary>
/// Concrete subclass so the control can be added as a Unity component for EvaluatorType.
/// </summary>
class ValueEvaluatorType : ValueEnum<TetrisModel.AI.EvaluatorType>
{
}
