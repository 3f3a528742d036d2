/*
 * Edits and queries per-language tag texts in the list its provider returned, handing the whole
 * list back to the provider after each change. The list is kept by reference, so with
 * LangAssetProvider the edits land directly in the asset's list. With LangClientProvider each
 * mutator changes memory and then throws NotSupportedException at the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class LanguageService : iMultilangService
    {
        iLangProvider lanDataProvider;
        List<SupportLanguages> languages;

        public LanguageService(iLangProvider lanDataProvider)
        {
            this.lanDataProvider = lanDataProvider;
            this.languages = lanDataProvider.LoadLangData();
        }
        /// <summary>
        /// Adds an entry with null text to every supported language, with no check for an existing
        /// one, so adding a tag twice gives duplicates.
        /// </summary>
        public void AddNewTag(MultiLangTagName tagName)
        {
            foreach (var item in languages)
            {
                item.textForTags.Add(new TextForTags
                {
                    tag = tagName,
                    
                });
            }
            lanDataProvider.SaveLangData(languages);
        }

        public void RemoveTag(MultiLangTagName tagName)
        {
            foreach (var item in languages)
            {
                // Only the first match per language is removed, so a duplicated tag needs one call
                // per copy.
                TextForTags text = item.textForTags.Find(c => c.tag.Equals(tagName));
                if (text != null)
                {
                    item.textForTags.Remove(text);
                }
            }
            lanDataProvider.SaveLangData(languages);
        }

        public void AddSupportLanguage(SystemLanguage language)
        {
            languages.Add(new SupportLanguages {
                             language = language, 
                             textForTags = new List<TextForTags>() });
            lanDataProvider.SaveLangData(languages);
        }

        public void RemoveSupportLanguage(SystemLanguage language)
        {
            // For an unsupported language, Find returns null and nothing is removed, but the list
            // is still saved.
            SupportLanguages removeLang = languages.Find(c => c.language.Equals(language));
            languages.Remove(removeLang);
            lanDataProvider.SaveLangData(languages);
        }

        public List<SystemLanguage> SupportLanguages()
        {
            return languages.Select(c=>c.language).ToList();
        }

        /// <summary>
        /// There are three outcomes. An unknown language gives an empty string, a supported
        /// language lacking the tag gives the tag's enum name, and a tag added by AddNewTag but
        /// never set gives null.
        /// </summary>
        public string GetTagText(SystemLanguage language, MultiLangTagName tagName)
        {
            SupportLanguages lang = 
                languages.Find(c => c.language.Equals(language));

            if (lang == null)
            {
                return string.Empty;
            }
            TextForTags tagText = 
                lang.textForTags.Find(c => c.tag.Equals(tagName));

            if (tagText == null)
            {
                return tagName.ToString();
            }
            return tagText.text;
        }

        /// <summary>
        /// Precondition: the language must already be in the list. A missing tag entry is created
        /// here, so this can add a tag to one language only.
        /// </summary>
        public void SetTagText(SystemLanguage language, MultiLangTagName tagName, string text)
        {
            SupportLanguages lang =
               languages.Find(c => c.language.Equals(language));

            TextForTags tagText =
                lang.textForTags.Find(c => c.tag.Equals(tagName));

            if (tagText == null)
            {
                tagText = new TextForTags { tag = tagName };
                lang.textForTags.Add(tagText);
            }
            tagText.text = text;
            lanDataProvider.SaveLangData(languages);
        }
    }
}
