/*
 * Maps configured keyboard keys to the main model's input and to pausing, on desktop devices only.
 * On other devices Start disables the component. Otherwise it reads the key list from the game's
 * config and the main model's input, so Game must have built both in Awake. Update polls each key:
 * left, right and soft drop send both press and release, while hard drop, the rotations, hold and
 * pause react only to a press.
 */
using UnityEngine;
using TetrisModel;

class InputKeyboard : MonoBehaviour
{
    public Game m_game;
    public PauseControl m_pause;

    KeyCode[] m_keyboards;

    TetrisModel.Input m_input;

    void Start()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            enabled = false;
            return;
        }

        var m = m_game.m_game.m_modelMain;

        // Key slots: 0 left, 1 right, 2 soft drop, 3 hard drop, 4 anticlockwise, 5 clockwise, 6
        // around, 7 hold, 8 pause. The array needs at least nine keys.
        m_keyboards = m_game.m_c.m_inputConfig.m_keyboards;
        m_input = m.m_input;
    }

    void Update()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            enabled = false;
            return;
        }

        if (UnityEngine.Input.GetKeyDown(m_keyboards[0]))
        {
            m_input.LeftDown();
        }
        if (UnityEngine.Input.GetKeyUp(m_keyboards[0]))
        {
            m_input.LeftUp();
        }
        if (UnityEngine.Input.GetKeyDown(m_keyboards[1]))
        {
            m_input.RightDown();
        }
        if (UnityEngine.Input.GetKeyUp(m_keyboards[1]))
        {
            m_input.RightUp();
        }

        if (UnityEngine.Input.GetKeyDown(m_keyboards[2]))
        {
            m_input.SoftDropDown();
        }
        if (UnityEngine.Input.GetKeyUp(m_keyboards[2]))
        {
            m_input.SoftDropUp();
        }

        if (UnityEngine.Input.GetKeyDown(m_keyboards[3]))
        {
            m_input.HardDropDown();
        }

        if (UnityEngine.Input.GetKeyDown(m_keyboards[5]))
        {
            m_input.ClockWiseDown();
        }
        if (UnityEngine.Input.GetKeyDown(m_keyboards[4]))
        {
            m_input.AntiClockWiseDown();
        }
        if (UnityEngine.Input.GetKeyDown(m_keyboards[6]))
        {
            m_input.AroundDown();
        }
        if (UnityEngine.Input.GetKeyDown(m_keyboards[7]))
        {
            m_input.HoldDown();
        }

        // PauseControl.Pause toggles, so the same key both pauses and resumes.
        if (UnityEngine.Input.GetKeyDown(m_keyboards[8]))
        {
            m_pause.Pause();
        }
    }
}
