// A small working replacement for the SmartLocalization package: loads the game's language files
// (Resources/<code>.txt beside the program, one "key=value" a line), English first, and switches
// between them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>Made on first use, on an object of its own, with English loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (!instance)
                {
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    instance.Load("en");
                }
                return instance;
            }
        }

        static string FileOf(string code) => Path.Combine(AppContext.BaseDirectory, "Resources", code + ".txt");

        void Load(string code)
        {
            texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(FileOf(code)))
            {
                int i = line.IndexOf('=');
                if (i > 0) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1);
            }
        }

        /// <summary>The system UI language when a file exists for it, else English.</summary>
        public string GetSupportedSystemLanguageCode()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return File.Exists(FileOf(code)) ? code : "en";
        }

        public void ChangeLanguage(string languageCode)
        {
            Load(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;
    }
}
