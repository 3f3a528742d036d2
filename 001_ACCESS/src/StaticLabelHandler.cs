/*
 * Pushes the text for tagName into the inherited event at Start, and again whenever the shared
 * language changes, as an observer of GameSetting.LanguageBehaviour. AOnDestroy removes it from
 * the observer list.
 */
using UnityEngine;
using ACCESS.MultiLanguage;
using ACCESS.Attributes;

[Group("Text/Label")]
public class  StaticLabelHandler : AccessEventHandler, iLangTextObserver
{
    iLangBehaviour langBehaviour;

    public MultiLangTagName tagName;

    public void Start()
    {
        langBehaviour = GameSetting.LanguageBehaviour;
        langBehaviour.AddObserable(this);
        OnEvent(langBehaviour.GetTextForTag(tagName));
    }
   
    public void OnChangeLanguage()
    {
        OnEvent(langBehaviour.GetTextForTag(tagName));
    }

    internal override void AOnDestroy()
    {
        langBehaviour.RemObserable(this);
        
    }
}
