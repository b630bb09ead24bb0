namespace Prilatix.NorvoLix.GUI
{
    /// <summary>
    /// The onboarding service's answer: "success" in state, and where and how the unit reaches the
    /// MQTT broker, with the broker's CA certificate.
    /// </summary>
    public class responseJson
    {
        public string state;
        public string host;
        public int port;
        public string tenantId;
        public string uuid;
        public string authUser;
        public string authPassword;
        public string ca;
    }
}
