namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// Whether a <see cref="SpinningWheel"/> stands still (Ready) or turns (Running).
    /// </summary>
    public enum SpinningWheelStatus
    {
        Ready,
        Running
    }
}
