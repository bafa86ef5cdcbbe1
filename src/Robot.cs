/*
 * Binds two robot settings, main and secondary, from the game config to an evaluator-type picker
 * and a delay value. Setup loads each widget from its RobotConfig and writes changes straight back
 * into that same object; the next button cycles the type.
 */
using UnityEngine;
using UnityEngine.UI;
using TetrisModel;
using TetrisModel.AI;
using TetrisModel.Game;

//Robot界面
class Robot : MonoBehaviour
{
	public Menu m_menu;

	//设置1设置
	public Button m_mainTypeNext;
	public ValueEvaluatorType m_mainType;
	public ValueFloat m_mainDelay;

	//设置2设置
	public Button m_secTypeNext;
	public ValueEvaluatorType m_secType;
	public ValueFloat m_secDelay;

	//返回
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		GameConfig gc = m_menu.m_c.m_gc;
		Setup(gc.m_robotConfigMain, m_mainTypeNext, m_mainType, m_mainDelay);
		Setup(gc.m_robotConfigSecondary, m_secTypeNext, m_secType, m_secDelay);
		m_menu.BackButton(m_back);
	}

	private void Setup(RobotConfig rc, Button next, ValueEvaluatorType t, ValueFloat delay)
	{
		// The value is loaded before the handler is attached, so this assignment cannot write back
		// through it.
		t.Value = rc.m_evaluatorType;

		t.m_onValueChanged += delegate(EvaluatorType et)
		{
			rc.m_evaluatorType = et;
		};

		next.onClick.AddListener(delegate()
		{
			t.Next();
		});

		// The delay is shown as a float and written back from the float value.
		delay.Value = (float)rc.m_executeDelay;
		delay.m_onValueChanged += delegate(float value)
		{
			rc.m_executeDelay = value;
		};
	}


}
