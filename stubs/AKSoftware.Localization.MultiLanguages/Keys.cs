// Stands in for AKSoftware.Localization.MultiLanguages.Keys: the text of a key, or the key itself when the language has none.
namespace AKSoftware.Localization.MultiLanguages
{
    public class Keys
    {
        private readonly IReadOnlyDictionary<string, string> texts;

        internal Keys(IReadOnlyDictionary<string, string> texts)
        {
            this.texts = texts;
        }

        public string this[string key] => texts.TryGetValue(key, out var text) ? text : key;
    }
}
