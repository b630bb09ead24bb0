/*
 * A user name paired with a key, both public string fields.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class License
    {
        public string UserName;
        public string Key;
    }
}
