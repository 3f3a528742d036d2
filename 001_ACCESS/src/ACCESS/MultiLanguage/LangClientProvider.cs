/*
 * Read-only provider that clones the named resource with Instantiate and returns the clone's
 * languages, so the loaded asset itself is not edited. Both save overloads throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class LangClientProvider : iLangProvider
    {
        PrefabLanguageService instance;
        public LangClientProvider(string prefabName)
        {
            instance = (PrefabLanguageService)UnityEngine.Object.Instantiate(Resources.Load(prefabName));
        }
        public List<SupportLanguages> LoadLangData()
        {
            return instance.languages;
        }

        public void SaveLangData(SupportLanguages langData)
        {
            throw new NotSupportedException();
        }

        public void SaveLangData(List<SupportLanguages> languages)
        {
            throw new NotSupportedException();
        }
    }
}
