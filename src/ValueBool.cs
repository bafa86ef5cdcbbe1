/*
 * Shows a boolean as the localized "true" or "false" key. Setting Value stores it, updates the
 * text and notifies m_onValueChanged. Next flips it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class ValueBool : MonoBehaviour
{
    public const string g_trueStr = "true";
    public const string g_falseStr = "false";
    public Common.Localize.Localize m_localize;
    public Action<bool> m_onValueChanged;
    bool m_value;

    public bool Value
    {
        get { return m_value; }
        set
        {
            m_value = value;

            m_localize.m_key = value ? g_trueStr : g_falseStr;
            m_localize.Translate();

            Common.Tools.SafeApply(m_onValueChanged, m_value);
        }
    }

    public void Next()
    {
        var value = true;
        // XOR with true flips the value: true ^ true = false, and false ^ true = true.
        Value ^= value;
    }
}
