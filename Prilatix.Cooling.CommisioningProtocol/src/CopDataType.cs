/*
 * Value type codes: ReqSetValue picks an encoding by them, and ReqValue reads one from reply byte
 * 8.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopDataType
    {
        NONE = 0x00,
        BOOL = 0x01,
        SINT = 0x02,
        USINT = 0x03,
        INT = 0x04,
        UINT = 0x05,
        DINT = 0x06,
        UDINT = 0x07,
        REAL = 0x08,
        V_CHARARRAY = 0x09,
    }
}
