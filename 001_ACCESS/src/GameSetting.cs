using UnityEngine;
using ACCESS.MultiLanguage;


public static class GameSetting
{
    static iLangBehaviour langBehaviour;
    /// <summary>
    /// Built lazily on first use from the resource prefab, with Russian as the starting language.
    /// </summary>
    public static iLangBehaviour LanguageBehaviour
    {
        get
        {
            if (langBehaviour == null)
            {
                string prefabName = PrefabLanguageService.prefabName;
                iMultilangService strMLService = new LanguageService(new LangClientProvider(prefabName));
                langBehaviour = new ClientMultiLanguage(strMLService, SystemLanguage.Russian);
            }
            return langBehaviour;
        }
    }
}
