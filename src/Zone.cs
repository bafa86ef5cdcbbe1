/*
 * Editor for touch input zones. The left and right panels are placed from positions saved in the
 * input config, and each zone button shows the sprite for its InputType. Clicking a zone opens the
 * select panel and records its index; while m_listen is set, other zone clicks and back are
 * ignored. Picking a select entry writes that InputType and sprite into the zone and closes the
 * panel. The zone canvas shows while this menu is enabled, and on disable the panels' anchored
 * positions are saved back to the config.
 */
using UnityEngine;
using UnityEngine.UI;

class Zone : MonoBehaviour
{
    public Menu m_menu;
    public GameObject m_zoneCanvas;
    public GameObject m_zoneLeftPanel;
    public GameObject m_zoneRightPanel;
    public GameObject m_zoneSelectPanel;
    public Button[] m_zones;
    public Button[] m_selects;
    public Sprite[] m_sprits;
    public Button m_back;

    RectTransform m_zoneLeftRect;
    RectTransform m_zoneRightRect;
    InputConfig m_inputConfig;
    bool m_listen;
    int m_index;

    void OnEnable()
    {
        m_zoneCanvas.SetActive(true); 
    }

    void OnDisable()
    {
        // Unity's == also treats a destroyed object as null, so teardown skips both the hide and
        // the save.
        if (m_zoneCanvas == null) { return; }

        m_zoneCanvas.SetActive(false);

        m_inputConfig.m_zoneLeftPos = Global.Vector2ToDVec2(m_zoneLeftRect.anchoredPosition);
        m_inputConfig.m_zoneRightPos = Global.Vector2ToDVec2(m_zoneRightRect.anchoredPosition);
    }

    void Start()
    {
        m_zoneLeftRect = m_zoneLeftPanel.GetComponent<RectTransform>();
        m_zoneRightRect = m_zoneRightPanel.GetComponent<RectTransform>();

        m_inputConfig = m_menu.m_c.m_inputConfig;

        m_zoneLeftRect.anchoredPosition = Global.DVec2ToVector2(m_inputConfig.m_zoneLeftPos);
        m_zoneRightRect.anchoredPosition = Global.DVec2ToVector2(m_inputConfig.m_zoneRightPos);

        // ボタンにゾーン種類を設定
        for (var i = 0; i != m_zones.Length; ++i)
        {
            var ii = i;

            var type = m_inputConfig.m_zones[ii];
            // The sprite index is the InputType's integer value, so m_sprits must follow InputType
            // order.
            m_zones[ii].GetComponent<Image>().sprite = m_sprits[(int)type];

            m_zones[ii].onClick.AddListener(() =>
            {
                if (m_listen) { return; }
                m_listen = true;
                m_zoneSelectPanel.SetActive(m_listen);
                m_index = ii;
            });
        }

        for (var i = 0; i != m_selects.Length; ++i)
        {
            var ii = i;
            // Select button ii stands for InputType ii and shows the matching sprite.
            m_selects[ii].GetComponent<Image>().sprite = m_sprits[ii];
            m_selects[ii].onClick.AddListener(() =>
            {
                m_zones[m_index].GetComponent<Image>().sprite = m_sprits[ii];
                // Writes straight into the shared input config. m_index is the zone chosen by the
                // last zone click.
                m_inputConfig.m_zones[m_index] = (InputType)ii;
                m_listen = false;
                m_zoneSelectPanel.SetActive(m_listen);
            });
        }

        m_back.onClick.AddListener(() =>
        {
            if (m_listen) { return; }
            m_menu.Pop();
        });
        // The select panel starts closed, with no zone waiting for a choice.
        m_listen = false;
        m_zoneSelectPanel.SetActive(m_listen);
    }
}
