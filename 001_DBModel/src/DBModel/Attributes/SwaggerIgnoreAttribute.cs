using System;

namespace DBModel.Attributes;

/// <summary>
/// Hides a property from the Swagger / OpenAPI document.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class SwaggerIgnoreAttribute : Attribute
{
}
