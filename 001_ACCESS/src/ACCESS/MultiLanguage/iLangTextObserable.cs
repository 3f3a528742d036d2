/*
 * Registration contract: observers are added and removed for language change notices.
 */
namespace ACCESS.MultiLanguage
{
    public interface iLangTextObserable
    {
        void AddObserable(iLangTextObserver observer);
        void RemObserable(iLangTextObserver observer);
    }
}
