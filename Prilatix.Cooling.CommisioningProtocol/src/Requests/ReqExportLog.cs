/*
 * Asks the device to start a log export between from and to, passing ALL_FILES_FLAG, one zero
 * byte, then both bounds through UDIntToBytes.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqExportLog : ReqBase
    {
        private readonly byte[] ALL_FILES_FLAG = { 0xff };

        public ReqExportLog(uint from, uint to)
        {
            Request = new Cop(CopCommand.LogExport, ALL_FILES_FLAG, new byte[1], Cop.UDIntToBytes(from), Cop.UDIntToBytes(to));
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {
            // Send calls this only after RetState was Success, so Success stays true here.
            Success = Result.RetState == CopReturnCode.Success;
        }
    }
}
