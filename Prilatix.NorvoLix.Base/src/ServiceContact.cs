using System;

namespace Prilatix.NorvoLix.Base
{
    /// <summary>
    /// A service office as listed in Contacts.rml; the one the user picks is kept in the settings.
    /// </summary>
    [Serializable]
    public class ServiceContact
    {
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressLine4 { get; set; }
        public string Phone { get; set; }
        public string FreePhone { get; set; }
        public string Fax { get; set; }
        public string Mail { get; set; }
        public string Website { get; set; }
    }
}
