/*
 * Command codes for Mop messages; the nonzero values match Modbus function codes.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopCommand
    {
        RetState = 0x0,
        ReadHoldingRegister = 0x3,
        ReadInputRegister = 0x4,
        PresetSingleRegister = 0x6,
        PresetMultipleRegisters = 0x10,
    }
}
