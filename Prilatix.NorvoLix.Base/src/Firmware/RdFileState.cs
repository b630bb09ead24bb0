namespace Prilatix.NorvoLix.Base.Firmware
{

    /// <summary>Enum represents the status of *.tar-File (Firmware file)</summary>
    public enum RdFileState
    { 
        unknown,
        OK,
        /// <summary> Firmware file is corrupt</summary>
        Corrupted,
        /// <summary> Firmware file was not created for the used unit</summary>
        Incompatible,
        /// <summary> Firmware file could not be read or checked</summary>
        OtherError
    }
}
