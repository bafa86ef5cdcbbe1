/*
 * Shape of the localization JSON: the language names, and for each key one string per language in
 * the same order.
 */
using System.Collections.Generic;

namespace Common.Localize {
    public class LocalizeData {
        public string[] m_languages;
        public Dictionary<string, string[]> m_entries;
    }
}
