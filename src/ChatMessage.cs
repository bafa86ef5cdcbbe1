/*
 * Exposes a UI Text component's string as a read/write Text property.
 */
using UnityEngine;

class ChatMessage : MonoBehaviour {
	public UnityEngine.UI.Text m_text;

	public string Text {
		get {
			return m_text.text;
		}
		set {
			m_text.text = value;
		}
	}
}
