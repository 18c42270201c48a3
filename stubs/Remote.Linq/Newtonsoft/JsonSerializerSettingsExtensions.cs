// Stands in for Remote.Linq.Newtonsoft.Json (ConfigureRemoteLinq): Json.NET settings that write and read
// Remote.Linq expressions, keeping which node is a lambda and admitting no other types by name.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using RExpression = Remote.Linq.Expressions.Expression;

namespace Remote.Linq.Newtonsoft.Json
{
    public static class JsonSerializerSettingsExtensions
    {
        public static JsonSerializerSettings ConfigureRemoteLinq(this JsonSerializerSettings settings)
        {
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new ExpressionTypeBinder();
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        private sealed class ExpressionTypeBinder : ISerializationBinder
        {
            public void BindToName(Type serializedType, out string? assemblyName, out string? typeName)
            {
                assemblyName = serializedType.Assembly.GetName().Name;
                typeName = serializedType.FullName;
            }

            public Type BindToType(string? assemblyName, string typeName)
            {
                var type = typeof(RExpression).Assembly.GetType(typeName);
                if (type != null && typeof(RExpression).IsAssignableFrom(type))
                    return type;
                throw new JsonSerializationException($"'{typeName}' is not a Remote.Linq expression type.");
            }
        }
    }
}
