/*
 * Adds language switching and tag-to-text lookup to text observer registration.
 */
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public interface iLangBehaviour : iLangTextObserable
    {
        void ChangeLanguage(SystemLanguage language);
        string GetTextForTag(MultiLangTagName tagName);
    }
}
