using System;

/// <summary>
/// Marks the int field that the build fills with the source revision.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SVNRevisionAttribute : Attribute
{
}
