/*
 * Implemented by anything that must refresh its text when language changes.
 */
namespace ACCESS.MultiLanguage
{
    public interface iLangTextObserver
    {
        void OnChangeLanguage();
    }
}
