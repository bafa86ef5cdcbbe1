/*
 * Binds each tuning menu control to one field of the config's live TetrisModel.Tuning. Start first
 * loads the current field into each control, then adds a handler that writes changes back. Because
 * setting Value fires the handler, loading before subscribing means a value the control clamps is
 * not written back until the control changes. The bool and enum controls cycle with their Next
 * buttons. Default sends a new Tuning's values through every control, so their handlers copy the
 * defaults into the live object.
 */
using UnityEngine;
using UnityEngine.UI;
using TetrisModel;

class Tuning : MonoBehaviour
{
    public Menu m_menu;
    public ValueFloat m_entryDelay;
    public ValueFloat m_horizontalSpeed;
    public ValueFloat m_verticalSpeed;
    public ValueFloat m_dropSpeed;
    public Button m_instantNext;
    public ValueBool m_instant;
    public ValueFloat m_shiftDelay;
    public ValueFloat m_lockDelay;
    public ValueFloat m_clearDelay;
    public Button m_minoGenNext;
    public ValueMinoGenType m_minoGen;
    public Button m_holeGenMethodNext;
    public ValueHoleGenMethod m_holeGenMethod;
    public Button m_holeGenNext;
    public ValueHoleGenType m_holeGen;
    public ValueInt m_sync;
    public Button m_default;
    public Button m_back;

    /// <summary>
    /// The same object the game config holds, so edits take effect there directly.
    /// </summary>
    TetrisModel.Tuning m_tuning;

    void Start()
    {
        m_tuning = m_menu.m_c.m_gc.m_tuning;

        // Converted to float for the control. The handler assigns the float value back to the
        // field.
        m_entryDelay.Value = (float)m_tuning.m_startDelay;
        m_entryDelay.m_onValueChanged += value =>
        {
            m_tuning.m_startDelay = value;
        };

        m_horizontalSpeed.Value = (float)m_tuning.m_inputSpeed.m_x;
        m_horizontalSpeed.m_onValueChanged += value =>
        {
            m_tuning.m_inputSpeed.m_x = value;
        };

        m_verticalSpeed.Value = (float)m_tuning.m_inputSpeed.m_y;
        m_verticalSpeed.m_onValueChanged += value =>
        {
            m_tuning.m_inputSpeed.m_y = value;
        };

        // Only the y component of the drop speed can be edited here.
        m_dropSpeed.Value = (float)m_tuning.m_dropSpeed.m_y;
        m_dropSpeed.m_onValueChanged += value =>
        {
            m_tuning.m_dropSpeed.m_y = value;
        };

        m_instant.Value = m_tuning.m_instant;
        m_instant.m_onValueChanged += value =>
        {
            m_tuning.m_instant = value;
        };
        // Next flips the toggle. The Value setter then calls the handler above.
        m_instantNext.onClick.AddListener(() =>
        {
            m_instant.Next();
        });

        m_shiftDelay.Value = (float)m_tuning.m_dasDelay;
        m_shiftDelay.m_onValueChanged += value =>
        {
            m_tuning.m_dasDelay = value;
        };

        m_lockDelay.Value = (float)m_tuning.m_lockDelay;
        m_lockDelay.m_onValueChanged += value =>
        {
            m_tuning.m_lockDelay = value;
        };

        m_clearDelay.Value = (float)m_tuning.m_clearDelay;
        m_clearDelay.m_onValueChanged += value =>
        {
            m_tuning.m_clearDelay = value;
        };

        // Each enum control shows one member of its enum, and its Next button moves to the
        // following member, wrapping around.
        m_minoGen.Value = m_tuning.m_minoGenType;
        m_minoGen.m_onValueChanged += value =>
        {
            m_tuning.m_minoGenType = value;
        };
        m_minoGenNext.onClick.AddListener(() =>
        {
            m_minoGen.Next();
        });

        m_holeGenMethod.Value = m_tuning.m_holeGenMethod;
        m_holeGenMethod.m_onValueChanged += value =>
        {
            m_tuning.m_holeGenMethod = value;
        };
        m_holeGenMethodNext.onClick.AddListener(() =>
        {
            m_holeGenMethod.Next();
        });

        m_holeGen.Value = m_tuning.m_holeGenType;
        m_holeGen.m_onValueChanged += value =>
        {
            m_tuning.m_holeGenType = value;
        };
        m_holeGenNext.onClick.AddListener(() =>
        {
            m_holeGen.Next();
        });

        // m_sync uses the integer control, so it changes in whole steps.
        m_sync.Value = m_tuning.m_sync;
        m_sync.m_onValueChanged += value =>
        {
            m_tuning.m_sync = value;
        };

        // Each assignment fires its handler, which writes the default into m_tuning. Each
        // control's min/max clamp still applies to the default values.
        m_default.onClick.AddListener(() =>
        {
            var t = new TetrisModel.Tuning();
            m_entryDelay.Value = (float)t.m_startDelay;
            m_horizontalSpeed.Value = (float)t.m_inputSpeed.m_x;
            m_verticalSpeed.Value = (float)t.m_inputSpeed.m_y;
            m_dropSpeed.Value = (float)t.m_dropSpeed.m_y;
            m_instant.Value = t.m_instant;
            m_shiftDelay.Value = (float)t.m_dasDelay;
            m_lockDelay.Value = (float)t.m_lockDelay;
            m_clearDelay.Value = (float)t.m_clearDelay;
            m_minoGen.Value = t.m_minoGenType;
            m_holeGenMethod.Value = t.m_holeGenMethod;
            m_holeGen.Value = t.m_holeGenType;
            m_sync.Value = t.m_sync;
        });

        m_menu.BackButton(m_back);
    }
}
