/*
 * Yes and no byte values, the same ones ReqUpgradeConfirm sends.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopConfirm
    {
        yes = 0x01,
        no = 0x00,
    }
}
