/*
 * Declares sealed attributes that carry no behaviour of their own: the ones with constructor
 * arguments only store them in get-only properties with private setters, so their values are fixed
 * once applied, and the rest are plain markers. Each AttributeUsage line limits which program
 * elements the attribute may be placed on and whether it may be repeated there.
 */
using System;

namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
    /// <summary>
    /// AllowMultiple lets one class carry this attribute several times, each with a different
    /// attribute string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspRequiredAttributeAttribute : Attribute
    {
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            Attribute = attribute;
        }

        public string Attribute { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspTypePropertyAttribute : Attribute
    {
        public bool CreateConstructorReferences { get; private set; }

        /// <summary>
        /// The flag is stored exactly as given; nothing in this class reads or checks it.
        /// </summary>
        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }
    }

    /// <summary>
    /// Applied at assembly level and repeatable, so one assembly can declare several type and
    /// field-name pairs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorInjectionAttribute : Attribute
    {
        /// <summary>
        /// Both strings are stored without checks, so null or empty values are kept as given.
        /// </summary>
        public RazorInjectionAttribute(string type, string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        public string Type { get; private set; }
        public string FieldName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorHelperCommonAttribute : Attribute
    {
        public RazorHelperCommonAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : Attribute
    {
        public RazorLayoutAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : Attribute
    {
        public RazorWriteLiteralMethodAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteMethodAttribute : Attribute
    {
        public RazorWriteMethodAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute
    {
        public RazorWriteMethodParameterAttribute()
        {
        }
    }

    /// <summary>
    /// AttributeTargets.All lets this marker go on any element, while every other attribute here
    /// allows one target kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoReorder : Attribute
    {
        public NoReorder()
        {
        }
    }
}
