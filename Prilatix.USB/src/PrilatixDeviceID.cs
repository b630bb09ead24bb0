/*
 * Named USB product ids; parsed product ids are cast to this type.
 */
namespace Prilatix.USB
{
    public enum PrilatixDeviceID
    {
        BlueEPlus_Minichiller = 0x5202,
        SmallCapacity = 0x5302
    }
}
