using System.ComponentModel;
using System.Reflection;

namespace ShareLibrary;

/// <summary>
/// Métodos de extensión que recorren un enum manteniendo el orden de declaración.
/// Usan la reflexión para enumerar los campos del enum sin depender de Enum.GetValues.
/// </summary>
public static class EnumExtensions
{
    /// <summary>Devuelve los valores del enum en el orden en que están declarados.</summary>
    public static List<T> GetValuesInDefinitionOrder<T>() where T : Enum
    {
        // Public static fields are exactly the enum members; the instance field holding the value
        // is excluded. Members that share a value each appear.
        return [.. typeof(T)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Select(field => (T)field.GetValue(null)!)];
    }

    /// <summary>Devuelve pares (valor, descripción) en orden declarado; la descripción sale de [Description].</summary>
    public static List<(T Value, string Description)> GetValuesAndDescriptionsInDefinitionOrder<T>() where T : Enum
    {
        return [.. typeof(T)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Select(field => 
            {
                T value = (T)field.GetValue(null)!;
                // Without a [Description], the fallback is ToString(), which for shared values may
                // give another member's name.
                string description = field.GetCustomAttribute<DescriptionAttribute>()?.Description 
                    ?? value.ToString()!;
                return (value, description);
            })];
    }
}
