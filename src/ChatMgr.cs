/*
 * Runs a networked chat. The chat button toggles the input panel, and the send button broadcasts
 * the input text to every peer through an RPC. AddMessage shows each received text as a message
 * item that removes itself after a delay. The connect and disconnect callbacks show or hide the
 * chat button and close the input panel.
 */
using UnityEngine;
using UnityEngine.Events;
using Common;

class ChatMgr : USingleton<ChatMgr> {
	public UnityEngine.UI.Button m_chatButton;

	public GameObject m_chatMessageList;

	public GameObject m_chatMessagePrefab;

	public GameObject m_inputPanel;

	public UnityEngine.UI.InputField m_inputField;

	public UnityEngine.UI.Button m_sendButton;

	public float m_delay = 5f;

	public string m_prefix = string.Empty;

	NetworkView m_view;

	bool m_inputPanelActive;

	void Start() {
		m_view = GetComponent<NetworkView>();
		m_chatButton.onClick.AddListener(() => {
			bool v = true;
			// XOR with true flips the flag on each click.
			m_inputPanelActive ^= v;
			m_inputPanel.SetActive(m_inputPanelActive);
		});
		m_sendButton.onClick.AddListener(() => {
			// AllBuffered also delivers to the sender and replays the call to peers that connect
			// later.
			m_view.RPC("AddMessage", RPCMode.AllBuffered, m_inputField.text);
		});
	}

	[RPC]
	public void AddMessage(string s) {
		var obj = (GameObject)Instantiate(m_chatMessagePrefab);
		obj.GetComponent<ChatMessage>().Text = m_prefix + s;
		obj.transform.SetParent(m_chatMessageList.transform, false);
		// The item is destroyed after m_delay seconds, 5 by default.
		Destroy(obj, m_delay);
	}

	void Active(bool active) {
		m_chatButton.gameObject.SetActive(active);
		m_inputPanelActive = false;
		m_inputPanel.SetActive(false);
	}

	void OnPlayerConnected(NetworkPlayer player) {
		Active(true);
	}

	void OnPlayerDisconnected() {
		Active(false);
	}

	void OnConnectedToServer() {
		Active(true);
	}
	void OnDisconnectedFromServer() {
		Active(false);
	}
}
