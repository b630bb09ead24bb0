namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
  using System;

  /// <summary>
  /// Specify what is considered to be used implicitly when marked
  /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
  /// </summary>
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// Declared before Itself, yet still evaluates to 1, because enum members may refer to members
    /// declared later.
    /// </summary>
    Default = Itself,
    /// <summary>
    /// Entity marked with attribute is considered used.
    /// </summary>
    Itself = 1,
    /// <summary>
    /// Members of entity marked with attribute are considered used.
    /// </summary>
    Members = 2,
    /// <summary>
    /// Entity marked with attribute and all its members are considered used.
    /// </summary>
    WithMembers = Itself | Members
  }
}
