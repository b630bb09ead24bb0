/*
 * Message that pairs a transfer state with a result text in public fields.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class TransferMessage
    {
        public TransferState ShowTransfer;
        public string TransferResult;
    }
}
