/*
 * Binds nine toggle widgets to single bits of the shared config's m_attMask, one bit per Info
 * value, and gives each toggle a button that cycles it. Start runs Setup for each pair: Setup
 * loads the toggle from its bit and then writes the bit back whenever the toggle changes. The back
 * button pops this panel through the Menu stack. Everything goes through m_menu.m_c, which Menu
 * sets when it loads the config.
 */
using UnityEngine;
using UnityEngine.UI;

//InfoPanel界面
class InfoPanel : MonoBehaviour
{
	public Menu m_menu;

	//赢结算按钮
	public ValueBool m_win;
	public Button m_winNext;
	//个数结算按钮
	public ValueBool m_piece;
	public Button m_pieceNext;
	//行数结算按钮
	public ValueBool m_line;
	public Button m_lineNext;
	//攻击结算按钮
	public ValueBool m_attack;
	public Button m_attackNext;
	//每分钟方块个数按钮
	public ValueBool m_ppm;
	public Button m_ppmNext;
	//每分钟行数按钮
	public ValueBool m_lpm;
	public Button m_lpmNext;
	//每分钟攻击按钮
	public ValueBool m_apm;
	public Button m_apmNext;
	//每行攻击按钮
	public ValueBool m_apl;
	public Button m_aplNext;
	//每个方块攻击按钮
	public ValueBool m_app;
	public Button m_appNext;
	//返回
	public Button m_back;

	private bool GetInfo(Info info)
	{
		// Tests the bit at position (int)info; for example, an Info value of 3 checks mask 8, and
		// any nonzero result reads as true.
		return (m_menu.m_c.m_attMask & (1 << (int)info)) > 0 ? true : false;
	}

	private void SetInfo(Info info, bool value)
	{
		Config config = m_menu.m_c;
		int mask = 1 << (int)info;
		int info_mask = (value ? 1 : 0) << (int)info;
		// Clears the target bit and then ORs in 0 or 1 at that position; with m_attMask 0b1010,
		// info 1 and value false, this gives 0b1010 & ~0b0010 = 0b1000.
		config.m_attMask = (config.m_attMask & ~mask) | info_mask;
	}

	private void Setup(Info info, ValueBool vb, Button next)
	{
		vb.Value = GetInfo(info);
		// The handler is attached only after the initial Value assignment, so that load cannot
		// reach SetInfo through this handler.
		vb.m_onValueChanged += delegate(bool v)
		{
			SetInfo(info, v);
		};

		next.onClick.AddListener(delegate()
		{
			vb.Next();
		});
	}

	// Use this for initialization
	void Start()
	{
		Config config = m_menu.m_c;
		Setup(Info.Win, m_win, m_winNext);
		Setup(Info.Piece, m_piece, m_pieceNext);
		Setup(Info.Line, m_line, m_lineNext);
		Setup(Info.Attack, m_attack, m_attackNext);
		Setup(Info.PPM, m_ppm, m_ppmNext);
		Setup(Info.LPM, m_lpm, m_lpmNext);
		Setup(Info.APM, m_apm, m_apmNext);
		Setup(Info.APL, m_apl, m_aplNext);
		Setup(Info.APP, m_app, m_appNext);
		m_menu.BackButton(m_back);
	}
}
