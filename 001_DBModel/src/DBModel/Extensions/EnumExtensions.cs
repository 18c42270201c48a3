using System.ComponentModel;
using System.Reflection;

namespace DBModel.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Text of the member's [Description]; the member's name when it has none.
        /// Where several names share a value (aliases) the first declared one is read.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;

            var field = value.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(x => Equals(x.GetValue(null), value));

            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description
                ?? field?.Name
                ?? value.ToString();
        }
    }
}
