/*
 * Sends a FileDelete with an empty payload; nothing is read from the reply beyond Send's Success
 * check.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqFileDelete : ReqBase
    {
        public ReqFileDelete()
        {
            Request = new Cop(CopCommand.FileDelete, new byte[0]);
        }

        override protected void parseRequest()
        {
            
        }
        override protected void parseResult()
        {
            
        }
    }
}
