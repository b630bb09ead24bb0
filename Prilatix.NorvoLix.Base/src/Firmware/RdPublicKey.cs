namespace Prilatix.NorvoLix.Base.Firmware
{
    /// <summary>
    /// Public keys (PEM) that verify the signature of the firmware packages
    /// </summary>
    internal static class RdPublicKey
    {
        /// <summary>Key of the Blue e+ / chiller packages (info.sig)</summary>
        internal const string KeyFile = "PUBLIC_KEY_PLACEHOLDER";

        /// <summary>Key of the Small Capacity packages (info2.sig)</summary>
        internal const string KeyFileSC = "PUBLIC_KEY_SC_PLACEHOLDER";
    }
}
