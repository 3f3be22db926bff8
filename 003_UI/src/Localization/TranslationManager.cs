using System.Collections.Generic;
using Service;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Looks texts up by key in the current locale's table, Resources/Localization/&lt;locale&gt;.txt,
    /// one "key=text" a line. A key with no text shows the key itself.
    /// </summary>
    public sealed class TranslationManager : TranslationService
    {
        private const string DEFAULT_LOCALE = "en";
        private const string TABLE_PATH = "Localization/";

        private readonly Dictionary<string, string> translations = new Dictionary<string, string>();
        private string currentLocale;

        /// <summary>
        /// Starts in the device's language; its texts fall back to the default table where the
        /// language has none.
        /// </summary>
        public TranslationManager()
        {
            string device = System.Globalization.CultureInfo.CurrentCulture.Name;
            this.Load(string.IsNullOrEmpty(device) ? DEFAULT_LOCALE : device);
        }

        public string CurrentLocale
        {
            get { return this.currentLocale; }
        }

        public string GetTranslationForKey(string key)
        {
            string text;
            return key != null && this.translations.TryGetValue(key, out text) ? text : key;
        }

        public void DebugSetCurrentLocale(string newLocale)
        {
            this.Load(newLocale);
        }

        private void Load(string locale)
        {
            this.currentLocale = locale;
            this.translations.Clear();
            TextAsset table = Resources.Load<TextAsset>(TABLE_PATH + locale) ?? Resources.Load<TextAsset>(TABLE_PATH + DEFAULT_LOCALE);
            if (table == null)
            {
                return;
            }
            foreach (string line in table.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    this.translations[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
    }
}
