/*
 * Serializable pair of a tag and its text in one language.
 */
using System;

namespace ACCESS.MultiLanguage
{
[Serializable]
    public class TextForTags
    {
        public MultiLangTagName tag;
        public string text;
    }
}
