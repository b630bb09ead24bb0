namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;

    /// <summary>Enum represents the status of *.tar-File (Firmware file)</summary>
    public enum RdFileState
    { 
        unknown,
        OK,
        /// <summary> Firmware file is corrupt</summary>
        Corrupted,
        /// <summary> Firmware file was not created for the used unit</summary>
        Incompatible
    }
}
