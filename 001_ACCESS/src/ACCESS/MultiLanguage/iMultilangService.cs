/*
 * Contract for a table of texts indexed by language and tag: tags and supported languages are
 * added or removed, and each text is read or written by its language and tag pair.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ACCESS.MultiLanguage
{
    public interface iMultilangService {
        void AddNewTag(MultiLangTagName tagName);
        void RemoveTag(MultiLangTagName tagName);

        void AddSupportLanguage(SystemLanguage language);
        void RemoveSupportLanguage(SystemLanguage language);

        List<SystemLanguage> SupportLanguages();

        string GetTagText(SystemLanguage language, MultiLangTagName tagName);
        void SetTagText(SystemLanguage language, MultiLangTagName tagName, string text);
    }
}
