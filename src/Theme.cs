/*
 * Builds the theme menu with one bar per ThemeMgr name, using the name as the bar's localize key.
 * Clicking a bar stores its index in the display config, sets it on ThemeMgr and applies the
 * theme. Back pops the menu.
 */
using UnityEngine;
using UnityEngine.UI;

class Theme : MonoBehaviour
{
    public Menu m_menu;
    public GameObject m_themeList;
    public GameObject m_themeBar;
    public Button m_back;

    void Start()
    {
        var tm = Common.Singleton<Common.Theme.ThemeMgr>.Instance;
        for (int i = 0; i != tm.Names.Length; ++i)
        {
            // Copies i so each click handler captures its own index. The for-loop variable is
            // shared by every iteration.
            var ii = i;

            var go = Instantiate(m_themeBar);
            var txt = go.GetComponentInChildren<Common.Localize.Localize>();
            txt.m_key = tm.Names[ii];
            go.transform.SetParent(m_themeList.transform, false);
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                m_menu.m_c.m_display.m_themeIndex = ii;
                Common.Singleton<Common.Theme.ThemeMgr>.Instance.ThemeIndex = ii;
                Common.Singleton<Common.Theme.ThemeMgr>.Instance.UpdateTheme();
            });
        }
        m_back.onClick.AddListener(() =>
        {
            m_menu.Pop();
        });
    }
}
