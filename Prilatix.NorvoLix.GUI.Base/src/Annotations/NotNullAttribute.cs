using System;

namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
    /// <summary>
    /// Marks a value that is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a method that raises PropertyChanged for the property named by its argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
