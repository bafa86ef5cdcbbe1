/*
 * Shows one host entry's game name and comment, and runs a supplied action when clicked. HostData
 * must be called before Start, because Start reads the stored host and action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

class ConnectBar : MonoBehaviour {

    Button m_button;

    public Text m_gameName;

    public Text m_comment;

    HostData m_hostData;

    Action m_action;

    public void HostData(HostData data, Action action) {
        m_hostData = data;
        m_action = action;
    }

	void Start () {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(() => {
            m_action();
        });
        m_gameName.text = m_hostData.gameName;
        m_comment.text = m_hostData.comment;
	}
}
