/*
 * Keeps the current language for reading tag texts from an iMultilangService and tells registered
 * observers when it changes. ChangeLanguage sets the language first and then notifies, so an
 * observer that calls GetTextForTag back, as StaticLabelHandler does, already gets text in the new
 * language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ACCESS.MultiLanguage
{
    public class ClientMultiLanguage : iLangTextObserable, iLangBehaviour
    {
        private iMultilangService langService;
        private SystemLanguage language;
        List<iLangTextObserver> observers = new List<iLangTextObserver>();
        public ClientMultiLanguage(iMultilangService langService, SystemLanguage language)
        {
            this.langService = langService;
            this.language = language;
        }
        public void AddObserable(iLangTextObserver observer)
        {
            observers.Add(observer);
        }

        public void RemObserable(iLangTextObserver observer)
        {
            observers.Remove(observer);
        }

        /// <summary>
        /// Observers are called in the order they were added. They must not add or remove observers
        /// from inside OnChangeLanguage, because changing a List while foreach walks it throws
        /// InvalidOperationException.
        /// </summary>
        private void Notify()
        {
            foreach (var observer in observers)
            {
                observer.OnChangeLanguage();
            }
        }

        public void ChangeLanguage(SystemLanguage lang)
        {
            language = lang;
            Notify();
        }

        public string GetTextForTag(MultiLangTagName tagName)
        {
            return this.langService.GetTagText(language, tagName);
        }
    }
}
