/*
 * Colors the Text component with the theme color, keeping the text's alpha and inverting the RGB
 * when m_inverse is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Theme {
    public class ThemeText : MonoBehaviour, IThemeable {
        public bool m_inverse;

        private Text m_text;

        public void UpdateTheme() {
            // Start caches the Text first, so earlier calls do nothing.
            if (m_text == null) { return; }
            ThemeMgr tm = Singleton<ThemeMgr>.Instance;
            Color color = new Color(tm.Color.r, tm.Color.g, tm.Color.b, m_text.color.a);
            m_text.color = m_inverse ? UTools.Inverse(color) : color;
        }

        void Start() {
            m_text = GetComponent<Text>();
            UpdateTheme();
        }
    }
}
