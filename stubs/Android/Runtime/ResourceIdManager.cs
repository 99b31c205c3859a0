// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager, ResourceDesignerAttribute and
// GeneratedEnumAttribute: the parts that the generated Resource designer and overrides name.
using System;

namespace Android.Runtime;

public static class ResourceIdManager
{
    /// <summary>The ids are the designer's constants as they are: nothing to update.</summary>
    public static void UpdateIdValues() { }
}

/// <summary>Names the app's Resource class (Resources.GetResourceEntryName finds ids there).</summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ResourceDesignerAttribute : Attribute
{
    public ResourceDesignerAttribute(string fullName) => FullName = fullName;
    public string FullName { get; }
    public bool IsApplication { get; set; }
}

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public sealed class GeneratedEnumAttribute : Attribute { }
