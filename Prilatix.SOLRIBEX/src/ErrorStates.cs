namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// Status shown by <see cref="CircularProgress"/>, <see cref="StatusTextBox"/> and the pages.
    /// Normal comes first: it is the default and means no status is shown.
    /// </summary>
    public enum ErrorStates
    {
        Normal,
        Ok,
        Error,
        Warning,
        Unknown,
        Failure,
        Green,
        Red,
        Yellow,
        UpdateSuccessful,
        UpdateWarning
    }
}
