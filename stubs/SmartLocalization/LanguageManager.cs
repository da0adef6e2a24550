// Stand-in for the Smart Localization plugin (SmartLocalization.LanguageManager).
// Reads Resources/Localization/<code>.txt beside the running program: UTF-8 "key=value" lines,
// split at the first '='. English ("en") until ChangeLanguage is called; unknown keys give null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;

        private Dictionary<string, string> texts;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new LanguageManager();
                return instance;
            }
        }

        private LanguageManager() { Load("en"); }

        public void ChangeLanguage(string languageCode) { Load(languageCode); }

        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        private void Load(string languageCode)
        {
            texts = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt");
            if (!File.Exists(path))
            {
                UnityEngine.Debug.Log("LanguageManager: no language file " + path);
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        /// <summary>
        /// Not part of Smart Localization: dropping the instance makes the next Instance build a
        /// new one, which loads English again.
        /// </summary>
        internal static void Reset() { instance = null; }
    }
}
