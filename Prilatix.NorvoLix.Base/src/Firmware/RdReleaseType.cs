namespace Prilatix.NorvoLix.Base.Firmware
{

    /// <summary>Enum represents the release type of RdFireware</summary>
    public enum RdReleaseType
    {
        /// <summary> Firmware is an daily snapshot</summary>
        snapshot,
        /// <summary> Firmware is an release candidate</summary>
        candidate,
        /// <summary> Firmware is an release (Unkown if still under test process)</summary>
        release,
        /// <summary> Firmware is an patch (only for repair)</summary>
        patch,
        unknown,
    }
}
