using System;

namespace DRAVOLIA.ControlSystem.Core.Annotations {
    /// <summary>
    /// Marks a value that may be null, for code analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class CanBeNullAttribute : Attribute {
    }
}
