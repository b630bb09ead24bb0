namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
  using System;

  /// <summary>
  /// Specify the details of implicitly used symbol when it is marked
  /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
  /// </summary>
  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Evaluates to 7, that is 1 | 2 | 4. InstantiatedNoFixedConstructorSignature (8) is left out
    /// of the default, so it has to be requested explicitly.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    /// <summary>
    /// Only entity marked with attribute considered used.
    /// </summary>
    Access = 1,
    /// <summary>
    /// Indicates implicit assignment to a member.
    /// </summary>
    Assign = 2,
    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature.
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,
    /// <summary>
    /// Indicates implicit instantiation of a type.
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 8
  }
}
