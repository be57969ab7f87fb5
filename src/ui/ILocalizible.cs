/*
 * A screen whose texts are rebuilt when the language changes (UIManager.onLocalizationChanged).
 */
namespace ui
{
    public interface ILocalizible
    {
        void updateLocalizedTexts();
    }
}
