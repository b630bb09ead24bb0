/*
 * Starts an upgrade from the named file, sent as ASCII bytes; the reply is only checked by Send.
 */
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqUpgradeStart : ReqBase
    {
        public ReqUpgradeStart(string filename)
        {
            Request = new Cop(CopCommand.UpgradeStart, Encoding.ASCII.GetBytes(filename));
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {

        }
    }
}
