// Stands in for Android.Runtime.GeneratedEnumAttribute of .NET for Android (Mono.Android): marks an int constant
// of the Java API that the binding turned into an enum.
namespace Android.Runtime;

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
public sealed class GeneratedEnumAttribute : Attribute
{
}
