/*
 * Builds one button per language name from the localize manager. A click stores that index in the
 * config, sets it on the manager, and retranslates everything under root, so the new language
 * shows at once.
 */
using UnityEngine;
using Common;
using Common.Localize;
using UnityEngine.UI;

//Language界面
class Language : MonoBehaviour
{
	public Menu m_menu;
	public GameObject root;
	public GameObject m_languageList;
	public GameObject m_languageBar;

	public Button m_back;

	// Use this for initialization
	void Start()
	{
		LocalizeMgr mgr = Singleton<LocalizeMgr>.Instance;
		string[] all = mgr.AllLanguage();
		for (int i = 0; i != all.Length; ++i)
		{
			// Per-iteration copy, so each button's handler keeps its own language index.
			int ii = i;

			GameObject go = Instantiate(m_languageBar) as GameObject;
			go.transform.SetParent(m_languageList.transform, false);
			go.GetComponentInChildren<Text>().text = all[ii];
			go.GetComponent<Button>().onClick.AddListener(delegate()
			{
				m_menu.m_c.m_languageIndex = ii;
				mgr.LanguageIndex = ii;
				mgr.TranslateAll(root);
			});
		}
		m_menu.BackButton(m_back);
	}
}
