/*
 * Sets the light intensity from m_intensities, indexed by the current theme index, at Start and on
 * UpdateTheme.
 */
using UnityEngine;
using Common;
using Common.Theme;

class TetrisLight : MonoBehaviour, IThemeable {
	public float[] m_intensities;
	public Light m_light;

	public void UpdateTheme() {
		var v = Singleton<Common.Theme.ThemeMgr>.Instance.ThemeIndex;
		m_light.intensity = m_intensities[v];
	}

	void Start()
	{
		UpdateTheme();
	}
}
