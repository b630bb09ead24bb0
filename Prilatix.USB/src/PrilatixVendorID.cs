/*
 * The single USB vendor id the connector accepts; other vendors are skipped.
 */
namespace Prilatix.USB
{
    public enum PrilatixVendorID
    {
        ID = 0x1F8B
    }
}
