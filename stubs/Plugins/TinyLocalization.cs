// Stand-in for the TinyLocalization plugin: language from the system setting, and parameterized Text.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TinyLocalization
{
    public class Language
    {
        public string code;
    }

    public static class LocalizationManager
    {
        public static Language CurrentLanguage
        {
            get
            {
                var lang = Application.systemLanguage;
                bool zh = lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified || lang == SystemLanguage.ChineseTraditional;
                return new Language { code = zh ? "zh" : "en" };
            }
        }
    }

    public class Localize : MonoBehaviour
    {
        private string m_Template;
        private readonly Dictionary<string, string> m_Parameters = new Dictionary<string, string>();

        public void SetStringParameter(string name, string value)
        {
            var text = GetComponent<Text>();
            if (m_Template == null)
                m_Template = text.text ?? "";
            m_Parameters[name] = value;
            var result = m_Template;
            foreach (var p in m_Parameters)
                result = result.Replace("{" + p.Key + "}", p.Value);
            text.text = result;
        }
    }
}
