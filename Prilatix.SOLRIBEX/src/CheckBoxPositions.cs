namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// Where the box of a <see cref="CheckBox"/> stands: before (Left) or after (Right) its content.
    /// </summary>
    public enum CheckBoxPositions
    {
        Left,
        Right
    }
}
