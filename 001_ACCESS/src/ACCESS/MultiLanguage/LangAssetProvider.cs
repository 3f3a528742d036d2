using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class LangAssetProvider : iLangProvider
    {
        /// <summary>
        /// Asset path under Resources, e.g. prefab "PrefabLanguageService" gives
        /// "Assets/Resources/PrefabLanguageService.asset".
        /// </summary>
        private const string defAssetPath = "Assets/Resources/";

        string assetPath = string.Empty;
        PrefabLanguageService asset;
        
        public LangAssetProvider(string prefabName)
        {
            assetPath = defAssetPath + prefabName + ".asset";
            asset = LoadOrCreateAsset();
        }

        /// <summary>
        /// Returns the current field, so the asset stays null after construction and the later
        /// methods would throw.
        /// </summary>
        private PrefabLanguageService LoadOrCreateAsset()
        {
            return asset;
        }

        public List<SupportLanguages> LoadLangData()
        {
            return asset.languages;
        }

        /// <summary>
        /// Replaces the entry for the same language. When there is none, Remove(null) does nothing
        /// and the data is appended.
        /// </summary>
        public void SaveLangData(SupportLanguages langData)
        {
            SupportLanguages oldSaved = 
                asset.languages.Find(c => c.language == langData.language);
            asset.languages.Remove(oldSaved);
            
            asset.languages.Add(langData);
        }

        public void SaveLangData(List<SupportLanguages> languageses)
        {
            asset.languages = languageses;
        }
    }
}
