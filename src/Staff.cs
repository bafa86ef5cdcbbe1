using UnityEngine;
using UnityEngine.UI;

//Staff界面
class Staff : MonoBehaviour
{
	public Menu m_menu;

	public Button m_bravetra;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		// Only the back button is given a handler here.
		m_menu.BackButton(m_back);
	}
}
