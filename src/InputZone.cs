/*
 * Sets up on-screen touch zones on handheld devices and binds each zone to an input action of the
 * main model. Off handhelds, Start disables the component. Otherwise it shows the zone canvas,
 * places the left and right panels at positions from the input config, and gives each zone the
 * sprite and event triggers for its configured input type. The config and model come from Game, so
 * Game's Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TetrisModel;
using Common;

class InputZone : MonoBehaviour
{
    public Game m_game;

    public GameObject m_zoneCanvas;
    public GameObject m_zoneLeftPanel;
    public GameObject m_zoneRightPanel;
    public GameObject[] m_zones;
    public Sprite[] m_sprites;

    RectTransform m_zoneLeftRect;
    RectTransform m_zoneRightRect;

    InputConfig m_inputConfig;
    TetrisModel.Input m_input;

    void SetZoneTrigger(GameObject zone, InputType t)
    {
        zone.ClearTrigger();
        switch (t)
        {
            // Left, right and soft drop bind both pointer down and pointer up, matching the
            // Down/Up pairs the keyboard sends. The other types bind only pointer down.
            case InputType.Left:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.LeftDown);
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerUp, m_input.LeftUp);
                break;
            case InputType.Right:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.RightDown);
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerUp, m_input.RightUp);
                break;
            case InputType.SoftDrop:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.SoftDropDown);
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerUp, m_input.SoftDropUp);
                break;
            case InputType.HardDrop:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.HardDropDown);
                break;
            case InputType.AntiClockWise:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.AntiClockWiseDown);
                break;
            case InputType.ClockWise:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.ClockWiseDown);
                break;
            case InputType.Around:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.AroundDown);
                break;
            case InputType.Hold:
                zone.AddTrigger(UnityEngine.EventSystems.EventTriggerType.PointerDown, m_input.HoldDown);
                break;
        }
    }

    void Start()
    {
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            enabled = false;
            return;
        }

        m_zoneCanvas.SetActive(true);

        m_zoneLeftRect = m_zoneLeftPanel.GetComponent<RectTransform>();
        m_zoneRightRect = m_zoneRightPanel.GetComponent<RectTransform>();

        m_inputConfig = m_game.m_c.m_inputConfig;

        // The panel positions come from the config's vectors, converted to Unity Vector2 anchored
        // positions.
        m_zoneLeftRect.anchoredPosition = Global.DVec2ToVector2(m_inputConfig.m_zoneLeftPos);
        m_zoneRightRect.anchoredPosition = Global.DVec2ToVector2(m_inputConfig.m_zoneRightPos);

        m_input = m_game.m_game.m_modelMain.m_input;

        // m_inputConfig.m_zones needs at least as many entries as m_zones. m_sprites is indexed by
        // the input type's integer value, so its order must follow InputType.
        for (int i=0; i!=m_zones.Length; ++i)
        {
            var t = m_inputConfig.m_zones[i];
            m_zones[i].GetComponent<Image>().sprite = m_sprites[(int)t];
            SetZoneTrigger(m_zones[i], t);
        }
    }
}
