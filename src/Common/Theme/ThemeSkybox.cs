/*
 * Swaps the Skybox component's material for the entry of m_skyboxMats that matches the manager's
 * current theme index.
 */
using UnityEngine;

namespace Common.Theme {
    class ThemeSkybox : MonoBehaviour, IThemeable {
        public Material[] m_skyboxMats;

        private Skybox m_skybox;

        public void UpdateTheme() {
            if (m_skybox == null) { return; }
            ThemeMgr tm = Singleton<ThemeMgr>.Instance;
            // m_skyboxMats needs one entry for each theme index.
            m_skybox.material = m_skyboxMats[tm.ThemeIndex];
        }

        void Start() {
            m_skybox = GetComponent<Skybox>();
            UpdateTheme();
        }
    }
}
