using UnityEngine;

namespace Common.Theme {
    public class ThemeMgr : Singleton<ThemeMgr> {
        /// <summary>
        /// Current using theme.
        /// </summary>
        public int ThemeIndex { get; set; }

        /// <summary>
        /// Name for all themes.
        /// </summary>
        public string[] Names { get; set; }

        /// <summary>
        /// Roots to be themed.
        /// </summary>
        public GameObject[] Roots { get; set; }

        /// <summary>
        /// Color for all themes.
        /// </summary>
        public Color[] Colors { get; set; }

        /// <summary>
        /// Current using color.
        /// </summary>
        public Color Color { get { return Colors[ThemeIndex]; } }

        public void UpdateTheme() {
            foreach (GameObject root in Roots) {
                Component[] themeables = root.GetComponentsInChildren(typeof(IThemeable), true);
                foreach (Component c in themeables) {
                    ((IThemeable)c).UpdateTheme();
                }
            }
        }
    }
}
