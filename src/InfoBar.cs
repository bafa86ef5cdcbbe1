/*
 * Toggles one Info flag in the shared m_attMask bitmask and shows its state as a localized Yes or
 * No.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Localize;

class InfoBar : MonoBehaviour {
    public Menu m_menu;
    public Info m_info;
    public Localize m_value;

    Button m_button;

    void Refresh()
    {
        var c = m_menu.m_c;
        // Bit n stands for Info value n; for example, value 2 tests mask & 4.
        bool v = (c.m_attMask & 1 << (int)m_info) != 0;
        m_value.m_key = v ? "Yes" : "No";
        m_value.Translate();
    }

    // Use this for initialization
    void Start()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(() =>
        {
            var c = m_menu.m_c;
            // XOR flips only this bit, then Refresh updates the label.
            c.m_attMask ^= (1 << ((int)m_info));
            Refresh();
        });
        Refresh();
    }
}
