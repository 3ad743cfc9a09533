using System;

namespace Microsoft.CodeAnalysis
{
    /// <summary>Indicates that code should be compiled into the assembly which has the attribute.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
