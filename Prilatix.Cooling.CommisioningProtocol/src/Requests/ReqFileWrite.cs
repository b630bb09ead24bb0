/*
 * Writes buffer at writeOffset: UDIntToBytes encodes the offset, and the buffer follows it
 * unchanged.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqFileWrite : ReqBase
    {
        public string Filename = null;

        public ReqFileWrite(byte[] buffer, int writeOffset)
        {
            // The cast to uint is not range-checked, so in the default unchecked context -1
            // becomes 4294967295.
            Request = new Cop(CopCommand.DataWrite, Cop.UDIntToBytes((uint)writeOffset), buffer);
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {
            // The switch has only a default branch, so nothing beyond Send's Success check is
            // taken from the reply.
            switch (Result.State)
            {
                default:
                    break;
            }
        }
    }
}
