/*
 * A lazy singleton that loads the localization table from resources on first use. It maps keys to
 * strings for the selected language index.
 */
using System;

using UnityEngine;

namespace Common.Localize {
    public class LocalizeMgr : Singleton<LocalizeMgr> {
        /// <summary>
        /// Must be set before the first access to Instance, because the constructor reads it.
        /// </summary>
        public static string LocalizeDataPath { get; set; }

        private LocalizeData m_data;
        private int m_index = 0;

        public int LanguageIndex {
            get { return m_index; }
            set { m_index = value; }
        }

        public string Language {
            get { return m_data.m_languages[m_index]; }
            set {
                // A name that is not in the list falls back to the first language.
                m_index = Array.FindIndex(m_data.m_languages, l => l == value);
                if (m_index == -1) { m_index = 0; }
            }
        }

        public LocalizeMgr() {
            UJsonData<LocalizeData> localizeData = new UJsonData<LocalizeData>();
            m_data = localizeData.LoadResource(LocalizeDataPath);
        }

        public string[] AllLanguage() {
            return m_data.m_languages;
        }

        public string Translate(string key) {
            // A missing key comes back unchanged, so untranslated text shows the key itself.
            return m_data.m_entries.ContainsKey(key) ? m_data.m_entries[key][m_index] : key;
        }

        public void TranslateAll(GameObject root) {
            // Passing true includes inactive children.
            foreach (Localize l in root.GetComponentsInChildren<Localize>(true)) {
                l.Translate();
            }
        }
    }
}
