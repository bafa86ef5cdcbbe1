/*
 * Applies the theme color to the MeshRenderer's material at Start and on each theme update,
 * keeping the material's alpha and optionally inverting the RGB.
 */
using UnityEngine;

namespace Common.Theme {
    public class ThemeMeshRender : MonoBehaviour, IThemeable {
        public bool m_inverse;

        private MeshRenderer m_render;

        public void UpdateTheme() {
            // The renderer is null until Start runs, so calls on objects that have not started are
            // ignored.
            if (m_render == null) { return; }
            ThemeMgr tm = Singleton<ThemeMgr>.Instance;
            float alpha = m_render.material.color.a;
            Color color = new Color(tm.Color.r, tm.Color.g, tm.Color.b, alpha);
            m_render.material.color = m_inverse ? UTools.Inverse(color) : color;
        }

        void Start() {
            m_render = GetComponent<MeshRenderer>();
            UpdateTheme();
        }
    }
}
