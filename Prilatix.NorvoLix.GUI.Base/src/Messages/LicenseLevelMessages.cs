/*
 * Two message types: one carries a license level, the other a spare-part list as device
 * information.
 */
using Prilatix.NorvoLix.Base;

namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class LicenseLevelChanged
    {
        public LicenseLevel LicenseLevel;
    }

    public class RequestSparePartList
    {
        public StaticDeviceInformation SpareParts;
    }
}
