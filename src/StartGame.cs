/*
 * Wires up the game-start menu. The solo, versus-robot and 40-line buttons each set the shared
 * config's mode, clear its robot-player flag and start the game through the menu. The dig and
 * special buttons open their sub-panels, and back goes up a level.
 */
using UnityEngine;
using UnityEngine.UI;

class StartGame : MonoBehaviour
{
    public Menu m_menu;
    public GameObject m_digPanel;
    public GameObject m_specialPanel;
    public Button m_solo;
    public Button m_versusRobot;
    public Button m_line40;
    public Button m_dig;
    public Button m_special;
    public Button m_back;

    void Start()
    {
        var c = m_menu.m_c;
        m_solo.onClick.AddListener(() =>
        {
            c.m_mode = Mode.SOLO;
            c.m_gc.m_robotPlayer = false;
            m_menu.GameStart();
        });
        m_versusRobot.onClick.AddListener(() =>
        {
            c.m_mode = Mode.VERSUSROBOT;
            c.m_gc.m_robotPlayer = false;
            m_menu.GameStart();
        });
        m_line40.onClick.AddListener(() =>
        {
            c.m_mode = Mode.LINE;
            c.m_gc.m_robotPlayer = false;
            // LINE mode reads its setting from m_lineConfig, so this button sets it to 40 before
            // the game starts.
            c.m_gc.m_lineConfig = 40;
            m_menu.GameStart();
        });
        m_menu.PanelButton(m_digPanel, m_dig);
        m_menu.PanelButton(m_specialPanel, m_special);
        m_menu.BackButton(m_back);
    }

    void OnEnable()
    {
        // OnEnable clears the flag on the Config singleton each time the panel becomes active
        // again, not on m_menu.m_c.
        var c = Common.Singleton<Config>.Instance;
        c.m_gc.m_robotPlayer = false;
    }
}
