/*
 * Requests a DataRead of 2048 at the given offset, which is 0 for the default constructor, and
 * exposes the reply payload as Data.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqFileRead : ReqBase
    {
        public byte[] Data;
        public ReqFileRead()
        {
            Request = new Cop(CopCommand.DataRead, Cop.UDIntToBytes(0), Cop.UIntToBytesShort(2048));
        }

        public ReqFileRead(uint offset)
        {
            Request = new Cop(CopCommand.DataRead, Cop.UDIntToBytes(offset), Cop.UIntToBytesShort(2048));
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {
            if (Result.RetState == CopReturnCode.Success)
            {
                // Data stays null after a failed exchange, because Send calls parseResult only on
                // Success.
                Data = Result.DataArray;
            }
        }
    }
}
