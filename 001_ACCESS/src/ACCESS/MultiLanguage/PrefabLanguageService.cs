/*
 * ScriptableObject that stores the language list; prefabName is the Resources name it is loaded
 * by.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class PrefabLanguageService : ScriptableObject
    {
        public const string prefabName = "PrefabLanguageService";
        public List<SupportLanguages> languages;
    }
}
