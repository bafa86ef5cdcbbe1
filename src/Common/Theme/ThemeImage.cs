/*
 * Recolors the sibling Image with the current theme color at Start and on each UpdateTheme call
 * from the theme manager, keeping the image's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Theme {
    public class ThemeImage : MonoBehaviour, IThemeable {
        public bool m_inverse;

        private Image m_image;

        public void UpdateTheme() {
            // The Image is cached only in Start, so earlier calls do nothing.
            if (m_image == null) { return; }
            ThemeMgr tm = Singleton<ThemeMgr>.Instance;
            float alpha = m_image.color.a;
            Color color = new Color(tm.Color.r, tm.Color.g, tm.Color.b, alpha);
            m_image.color = m_inverse ? UTools.Inverse(color) : color;
        }

        void Start() {
            m_image = GetComponent<Image>();
            UpdateTheme();
        }
    }
}
