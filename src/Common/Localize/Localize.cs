/*
 * Fills the Text component on the same object with the manager's translation of m_key, once at
 * Start and again whenever Translate is called, for example by LocalizeMgr.TranslateAll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Localize {
    public class Localize : MonoBehaviour {
        public string m_key;

        private Text m_text;

        public void Translate() {
            // Does nothing until Start has looked up the Text.
            if (m_text == null) { return; }
            m_text.text = Singleton<Common.Localize.LocalizeMgr>.Instance.Translate(m_key);
        }

        void Start() {
            m_text = GetComponent<Text>();
            Translate();
        }
    }
}
