namespace Prilatix.NorvoLix.Base.Firmware
{

    /// <summary>Version status/state for an firmware file</summary>
    public enum RdUpdateNeedEnum
    {
        /// <summary> Version dont't match in terms of data consistency or is no legitimate</summary>
        necessary,
        /// <summary> Firmware/software versions are the same</summary>
        equal,
        /// <summary> device version is newer then the firmwares version</summary>
        outdated,
    }
}
