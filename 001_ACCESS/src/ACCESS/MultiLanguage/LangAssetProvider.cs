/*
 * Serves language data from a PrefabLanguageService loaded from Resources, or from a new empty one
 * made in memory when none loads. The constructor loads once, and every later read and save works
 * on that same object's languages list, so callers holding the list see each change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class LangAssetProvider : iLangProvider
    {
        private const string defAssetPath = "Assets/Resources/";

        string assetPath = string.Empty;
        PrefabLanguageService asset;
        
        public LangAssetProvider(string prefabName)
        {
            // With prefabName "PrefabLanguageService" this gives
            // "Assets/Resources/PrefabLanguageService.asset", and the load keeps only the file
            // name "PrefabLanguageService".
            assetPath = defAssetPath + prefabName + ".asset";
            asset = LoadOrCreateAsset();
        }

        /// <summary>
        /// Loads the asset by its name under Resources; a new empty one when there is none.
        /// </summary>
        private PrefabLanguageService LoadOrCreateAsset()
        {
            PrefabLanguageService loaded = (PrefabLanguageService)Resources.Load(System.IO.Path.GetFileNameWithoutExtension(assetPath));
            if (loaded == null)
            {
                loaded = ScriptableObject.CreateInstance<PrefabLanguageService>();
                loaded.languages = new List<SupportLanguages>();
            }
            return loaded;
        }

        public List<SupportLanguages> LoadLangData()
        {
            return asset.languages;
        }

        public void SaveLangData(SupportLanguages langData)
        {
            // Any existing entry for the same language is dropped and the new one appended, so a
            // language keeps one entry but moves to the end of the list.
            SupportLanguages oldSaved = 
                asset.languages.Find(c => c.language == langData.language);
            asset.languages.Remove(oldSaved);
            
            asset.languages.Add(langData);
        }

        public void SaveLangData(List<SupportLanguages> languages)
        {
            asset.languages = languages;
        }
    }
}
