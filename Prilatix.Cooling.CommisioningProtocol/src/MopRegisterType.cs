/*
 * Register kinds, holding or input, matching MopCommand's two read commands.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopRegisterType
    {
        HoldingRegister = 0x00,
        InputRegister = 0x01,
    }
}
