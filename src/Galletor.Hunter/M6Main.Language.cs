using UnityEngine;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 语言文本：Resources/I18N/语言/Language；敏感词库（以 | 分隔）：Resources/I18N/语言/Sensitive
        /// </summary>
        partial void LoadLanguage()
        {
            TextAsset text = Resources.Load<TextAsset>(ResourceManager.GetPath(false, true, "Language"));
            LanguageSystem.Instance.parse(text.text);
            TextAsset sensitive = Resources.Load<TextAsset>(ResourceManager.GetPath(false, true, "Sensitive"));
            LanguageSystem.Instance.InitSensitive(sensitive == null ? null : sensitive.text);
        }
    }
}
