/*
 * Return codes for Mop replies, with the same names and values as CopReturnCode, from Success at
 * 0x00 through GenericError at 0xFF.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopReturnCode
    {
        Success = 0x00,
        InvalidCommand = 0x01,
        PacketMailformed = 0x02,
        ParameterInvalid = 0x03,
        InsufficientSpace = 0x04,
        AccessError = 0x05,
        WriteError = 0x06,
        ReadError = 0x07,
        NotFound = 0x08,
        AlreadyExist = 0x09,
        Busy = 0x0A,
        ComponentNotRunning = 0x0B,
        undefined = 0xFE,
        GenericError = 0xFF,
    }
}
