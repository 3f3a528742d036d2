/*
 * Builds one shared language behaviour lazily on first access: a LanguageService over a cloned
 * PrefabLanguageService resource, starting in Russian. Later reads return the same instance.
 */
using UnityEngine;
using ACCESS.MultiLanguage;


public static class GameSetting
{
    static iLangBehaviour langBehaviour;
    public static iLangBehaviour LanguageBehaviour
    {
        get
        {
            if (langBehaviour == null)
            {
                iMultilangService langService = new LanguageService(new LangClientProvider(PrefabLanguageService.prefabName));
                langBehaviour = new ClientMultiLanguage(langService, SystemLanguage.Russian);
            }
            return langBehaviour;
        }
    }
}
