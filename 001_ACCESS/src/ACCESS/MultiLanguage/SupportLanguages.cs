/*
 * Serializable record pairing one system language with its list of tag texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    [Serializable]
    public class SupportLanguages
    {
        public SystemLanguage language;
        public List<TextForTags> textForTags;
    }
}
