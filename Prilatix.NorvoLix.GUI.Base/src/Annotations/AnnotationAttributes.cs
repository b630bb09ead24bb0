/*
 * Declares four sealed attributes that only keep the values passed to their constructors in
 * read-only properties. No code here reads them back, so what they do depends on whatever inspects
 * the marked members.
 */
using System;

namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ValueProviderAttribute : Attribute
    {
        public ValueProviderAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The private setter means Name is fixed once the constructor has run.
        /// </summary>
        [NotNull] public string Name { get; private set; }
    }

	/// <summary>
	/// AllowMultiple lets one method carry several contracts, one attribute each.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContractAnnotationAttribute : Attribute
	{
		/// <summary>
		/// Chains to the two-argument constructor with ForceFullStates set to false.
		/// </summary>
		public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false) { }

        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
		{
			Contract = contract;
			ForceFullStates = forceFullStates;
		}

		public string Contract { get; private set; }

		public bool ForceFullStates { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
	public sealed class HtmlElementAttributesAttribute : Attribute
	{
        public HtmlElementAttributesAttribute() { }

		public HtmlElementAttributesAttribute(string name)
		{
			Name = name;
		}
		/// <summary>
		/// Stays null when the parameterless constructor was used.
		/// </summary>
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
	public sealed class HtmlAttributeValueAttribute : Attribute
	{
		public HtmlAttributeValueAttribute([NotNull] string name)
		{
			Name = name;
		}
        [NotNull] public string Name { get; private set; }
	}
}
