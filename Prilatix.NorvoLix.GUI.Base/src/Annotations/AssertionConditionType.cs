namespace Prilatix.NorvoLix.GUI.Base.Annotations
{
  /// <summary>
  /// ValidationAssertThat argument condition type
  /// </summary>
  public enum AssertionConditionType
  {
    /// <summary>
    /// Indicates that the marked parameter should be evaluate to true
    /// </summary>
    IS_TRUE = 0,

    /// <summary>
    /// Indicates that the marked parameter should be evaluate to false
    /// </summary>
    IS_FALSE = 1,

    /// <summary>
    /// Indicates that the marked parameter should be evaluate to null value
    /// </summary>
    IS_NULL = 2,

    /// <summary>
    /// Indicates that the marked parameter should be evaluate to not null value
    /// </summary>
    IS_NOT_NULL = 3
  }
}
