/*
 * Shows the application version in m_text, using m_format, at start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common;

class Version : MonoBehaviour
{
    public string m_format;
    public Text m_text;

    void Start()
    {
        m_text.text = string.Format(m_format, Application.version);
    }
}
