/*
 * Launches robot-play modes. Enabling the panel marks the player as a robot in the config. Each
 * mode button sets the mode and starts the game; the line mode also sets m_lineConfig to 40. The
 * dig button opens a further panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

//Special界面
class Special : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_digPanel;

	public Button m_robotSolo;
	public Button m_robotVersusRobot;
	public Button m_robotLine;
	public Button m_robotDig;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		// Captured once at Start; every mode handler writes to this object.
		Config config = Singleton<Config>.Instance;
		m_robotSolo.onClick.AddListener(delegate()
		{
			config.m_mode = Mode.SOLO;
			m_menu.GameStart();
		});
		m_robotVersusRobot.onClick.AddListener(delegate()
		{
			config.m_mode = Mode.VERSUSROBOT;
			m_menu.GameStart();
		});
		m_robotLine.onClick.AddListener(delegate()
		{
			config.m_mode = Mode.LINE;
			config.m_gc.m_lineConfig = 40;

			m_menu.GameStart();
		});
		m_menu.PanelButton(m_digPanel, m_robotDig);
		m_menu.BackButton(m_back);
	}

	void OnEnable()
	{
		Config config = m_menu.m_c;
		// This is set on every enable, so the robot flag is in place before any mode button here
		// can start a game.
		config.m_gc.m_robotPlayer = true;
	}

}
