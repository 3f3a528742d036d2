/*
 * Tags naming settings-screen texts; explicit values keep each tag's number fixed, and
 * Serializable marks it for serialization.
 */
using System;

namespace ACCESS.MultiLanguage
{
    [Serializable]
    public enum MultiLangTagName
    {
        NONE = 0,
        
        Game_Settings_Languages = -1568880528,

        Game_Settings_LangRus = -14163481,
        Game_Settings_LangEng = -218939670,
        Game_Settings_LangChi = 632631746,
        Game_Settings_Back = -22922942,

        Game_Settings_HelpLabel = -1591300261,
    }
}
