/*
 * Lets the user rebind each keyboard action. Clicking a slot's button enters a listening state,
 * and Update then scans every UKeyboardCode value for a key press and stores it as that slot's
 * binding. m_listen and m_target carry the pending slot from the click to Update; while listening,
 * a wait panel is shown and further slot clicks and the back button do nothing. The default button
 * replaces the input config, and Reload rewires the listeners and relabels the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

//Keyboard界面
class Keyboard : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_keyboardWaitPanel;
	public Button[] m_buttons;
	public Text[] m_texts;
	public Button m_default;
	public Button m_back;

	private System.Array m_allCodes;
	private bool m_listen;
	private int m_target;

	private void Reload()
	{
		System.Type type = typeof(UKeyboardCode);
		for (int i = 0; i != m_buttons.Length; i++)
		{
			// Per-iteration copy, so each listener keeps its own slot index rather than the shared
			// loop variable.
			int ii = i;
			m_buttons[ii].onClick.RemoveAllListeners();
			m_buttons[ii].onClick.AddListener(delegate()
			{
				if (m_listen) return;
				m_listen = true;
				m_keyboardWaitPanel.SetActive(m_listen);
				m_target = ii;
			});
			// The label shows the enum name found in UKeyboardCode for the stored key's numeric
			// value.
			m_texts[ii].text = System.Enum.GetName(type, (int)Singleton<Config>.Instance.m_inputConfig.m_keyboards[ii]);
		}
	}

	// Use this for initialization
	void Start()
	{
		Config config = m_menu.m_c;
		Reload();
		//恢复默认值
		m_default.onClick.AddListener(delegate()
		{
			config.m_inputConfig = new InputConfig();
			Reload();
		});
		//返回
		m_back.onClick.AddListener(delegate()
		{
			if (m_listen) return;
			m_menu.Pop();
		});

		System.Type type = typeof(UKeyboardCode);
		// Cached once here; Update walks this array every frame while listening.
		m_allCodes = System.Enum.GetValues(type);
		m_listen = false;
		m_keyboardWaitPanel.SetActive(m_listen);
	}

	// Update is called once per frame
	void Update()
	{
		if (!m_listen) return;

		foreach (var i in m_allCodes)
		{
			// Each UKeyboardCode value is cast through int to a Unity KeyCode. The first pressed
			// code in enum order wins, and break ends the scan for this frame.
			KeyCode code = (KeyCode)(int)i;
			if (Input.GetKeyDown(code))
			{
				m_listen = false;
				m_keyboardWaitPanel.SetActive(m_listen);
				Singleton<Config>.Instance.m_inputConfig.m_keyboards[m_target] = code;
				m_texts[m_target].text = System.Enum.GetName(typeof(UnityEngine.KeyCode), code);
				break;
			}
		}
	}
}
