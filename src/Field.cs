/*
 * Holds the display, model, sound flag and message callback that sibling view components read.
 */
using System;
using UnityEngine;
using TetrisModel;

class Field : MonoBehaviour
{
    public Display m_display;
    public Model m_model;
    public bool m_sound;

    public Action<string> m_onMessage;
}
