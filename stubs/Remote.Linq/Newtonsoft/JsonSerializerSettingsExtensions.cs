// Stands in for Remote.Linq.Newtonsoft.Json (ConfigureRemoteLinq): Json.NET settings for Remote.Linq expressions.
// The stand-in's nodes are plain classes, so no type names travel: node types go by name, null values are left out.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Remote.Linq.Newtonsoft.Json
{
    public static class JsonSerializerSettingsExtensions
    {
        public static JsonSerializerSettings ConfigureRemoteLinq(this JsonSerializerSettings settings)
        {
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }
    }
}
