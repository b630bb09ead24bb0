/*
 * Message object carrying a single connection flag that callers can set.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class ConnectionMessage
    {
        public bool Connected { get; set; }
    }
}
