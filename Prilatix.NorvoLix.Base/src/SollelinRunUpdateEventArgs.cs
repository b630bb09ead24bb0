namespace Prilatix.NorvoLix.Base
{
    using System;
    using Prilatix.NorvoLix.Base.Firmware;

    /// <summary>
    /// Request to run an update with the given package and parts
    /// </summary>
    public class SollelinRunUpdateEventArgs : EventArgs
    {
        public RdFileBase FileBase { get; set; }

        public bool FlashFirmware { get; set; }

        public bool FlashSoftware { get; set; }

        public bool FlashFirmwareDisplay { get; set; }
    }
}
