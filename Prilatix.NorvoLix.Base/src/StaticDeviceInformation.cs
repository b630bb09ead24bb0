using System;
using System.Collections.Generic;

namespace Prilatix.NorvoLix.Base
{
    /// <summary>
    /// Static data of a device type, read with XmlSerializer from DeviceInformations/Device_&lt;article
    /// number&gt;.rml: the spare parts that can be ordered for it.
    /// </summary>
    [Serializable]
    public class StaticDeviceInformation
    {
        public List<string> SpareParts { get; set; } = new List<string>();
    }
}
