/*
 * Base for hold-to-change numeric controls. Pressing minus or plus resets speed to m_minSpeed and
 * sets a held flag. Update calls the subclass's UpdateValue each frame, but only while the control
 * is interactable and a button is held. Releasing calls m_onFinishChange and clears the flag. The
 * Value setter clamps into m_minValue..m_maxValue, formats m_text with m_format and notifies
 * m_onValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

abstract class ValueNumber<T> : MonoBehaviour where T : IComparable
{
    // 下限・上限
    public T m_minValue = default(T);
    /// <summary>
    /// Both limits default to default(T), so unless they are set otherwise every value clamps to
    /// that.
    /// </summary>
    public T m_maxValue = default(T);
    
    // 速度の下限・上限
    public T m_minSpeed = default(T);
    public T m_maxSpeed = default(T);

    // 加速度
    public T m_accelerate = default(T);

    // 表示書式
    public string m_format = "{0}";

    public Action<T> m_onValueChanged;

    // 完了した時に実行
    public Action m_onFinishChange;

    public GameObject m_minus;
    public GameObject m_plus;
    public Text m_text;

    /// <summary>
    /// Current rate of change, restarted at m_minSpeed on each press. Subclasses grow it by
    /// m_accelerate.
    /// </summary>
    protected T m_speed = default(T);
    protected T m_value = default(T);
    protected bool m_interactable = true;

    protected bool m_minusDown;
    protected bool m_plusDown;

    protected abstract void UpdateValue();

    public T Value
    {
        get
        {
            return m_value;
        }
        set
        {
            // Clamps before display and notify, so listeners only ever receive values in range.
            m_value = Common.Tools.Min(Common.Tools.Max(value, m_minValue), m_maxValue);
            m_text.text = string.Format(m_format, m_value);
            Common.Tools.SafeApply(m_onValueChanged, m_value);
        }
    }

    public bool Interactable
    {
        get { return m_interactable; }
        // Hides or shows the minus and plus objects as well. Update ignores held buttons while
        // this is false.
        set
        {
            m_interactable = value;
            m_minus.SetActive(value);
            m_plus.SetActive(value);
        }
    }

    void Awake()
    {
        Common.UTools.AddTrigger(m_minus, EventTriggerType.PointerDown, () =>
        {
            // Each new press starts slow again, whatever speed the last hold reached.
            m_speed = m_minSpeed;
            m_minusDown = true;    
        });
        Common.UTools.AddTrigger(m_minus, EventTriggerType.PointerUp, () =>
        {
            // Fires once per release, after any number of per-frame Value changes.
            if (m_onFinishChange != null) m_onFinishChange();
            m_minusDown = false;
        });
        
        Common.UTools.AddTrigger(m_plus, EventTriggerType.PointerDown, () =>
        {
            m_speed = m_minSpeed;
            m_plusDown = true;    
        });
        Common.UTools.AddTrigger(m_plus, EventTriggerType.PointerUp, () =>
        {
            if (m_onFinishChange != null) m_onFinishChange();
            m_plusDown = false;
        });
    }

    void Update()
    {
        if (!m_interactable || (!m_minusDown && !m_plusDown)) return;

        UpdateValue();
    }
}
