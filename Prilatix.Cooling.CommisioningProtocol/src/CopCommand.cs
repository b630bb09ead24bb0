/*
 * Command codes for Cop requests; each Req class passes one of these when it builds its Request.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopCommand
    {
        RetState = 0x0,
        FileSelect = 0x1,
        DataWrite = 0x2,
        DataRead = 0x3,
        FileDelete = 0x4,
        DirectoryCreate = 0x5,
        DirectoryRemove = 0x6,
        /// <summary>
        /// ReqApplicationManagement sends this with one CopApplicationCmd byte as its payload.
        /// </summary>
        Appllication = 0x7,
        NumberOfVars = 0x8,
        VariableIndex = 0x9,
        ValueSetByIndex = 0xA,
        ValueGetByIndex = 0xB,
        LogExport = 0xC,
        LogExportStatus = 0xD,
        LogNameByIndex = 0xE,
        UpgradeStart = 0xF,
        UpgradeRetrieve = 0x10,
        UpgradeConfirm = 0x11,
        /// <summary>
        /// The two passthrough codes sit at the top of the byte range, apart from the numbered
        /// commands.
        /// </summary>
        PassthroughEnter = 0xFE,
        PassthroughExit = 0xFF,
    }
}
