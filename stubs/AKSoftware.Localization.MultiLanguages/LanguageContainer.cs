// Stands in for AKSoftware.Localization.MultiLanguages.LanguageContainer: reads one language file, a flat JSON object
// of key -> text (e.g. Resources/Languages/en-US.json shipped with the app).
using System.Text.Json;

namespace AKSoftware.Localization.MultiLanguages
{
    public class LanguageContainer : ILanguageContainerService
    {
        public LanguageContainer(string languageFilePath)
        {
            using var stream = File.OpenRead(languageFilePath);
            var texts = JsonSerializer.Deserialize<Dictionary<string, string>>(stream) ?? new Dictionary<string, string>();
            Keys = new Keys(texts);
        }

        public Keys Keys { get; }
    }
}
