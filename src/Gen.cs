/*
 * Builds one button per MinoGenType value, each labelled through Localize using the enum name.
 * Clicking a button reports its value to m_onGen, if that is set, and pops the menu.
 */
using UnityEngine;
using System;
using Common.Localize;

class Gen : MonoBehaviour {
	public Menu m_menu;
	public Transform m_buttonItemParent;
	public GameObject m_buttonItemPrefab;
	public Action<TetrisModel.MinoGenType> m_onGen;
	public UnityEngine.UI.Button m_back;

	void Start() {
		var type = typeof(TetrisModel.MinoGenType);
		var gens = Enum.GetValues(type);
		foreach (TetrisModel.MinoGenType gen in gens) {
			var go = (GameObject)Instantiate(m_buttonItemPrefab);
			var parent = go.GetComponent<Transform>();
			parent.SetParent(m_buttonItemParent, false);
			var localize = go.GetComponentInChildren<Localize>();
			// The key is set before Translate so that the label shows this value's localized name.
			localize.m_key = Enum.GetName(type, gen);
			localize.Translate();
			var button = go.GetComponent<UnityEngine.UI.Button>();
			button.onClick.AddListener(() => {
				if (m_onGen != null) {
					m_onGen(gen);
				}
				// The menu is popped whether or not a handler is set.
				m_menu.Pop();
			});
		}
		m_back.onClick.AddListener(() => {
			m_menu.Pop();
		});
	}
}
