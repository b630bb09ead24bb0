using System;

namespace Prilatix.NorvoLix.Base
{
    /// <summary>
    /// The user's settings: the chosen service contact and the sender data of service requests.
    /// Serialized as XML, both to the settings file and into a service request.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public ServiceContact ServiceContact { get; set; }
        public string Company { get; set; }
        public string Name { get; set; }
        public string Mail { get; set; }
        public string Message { get; set; }
        public bool IncludeSparepartRequest { get; set; }
        public StaticDeviceInformation RequestedSpareParts { get; set; }
    }
}
