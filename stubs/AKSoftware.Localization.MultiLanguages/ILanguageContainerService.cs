// Stands in for AKSoftware.Localization.MultiLanguages.ILanguageContainerService: the app only reads Keys["SomeKey"].
namespace AKSoftware.Localization.MultiLanguages
{
    public interface ILanguageContainerService
    {
        /// <summary>The texts of the current language, looked up by key.</summary>
        Keys Keys { get; }
    }
}
