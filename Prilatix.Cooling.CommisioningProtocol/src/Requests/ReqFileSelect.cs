/*
 * Selects the file named by Filename, sent as ASCII; parseRequest recovers Filename from an
 * existing Cop's payload.
 */
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqFileSelect : ReqBase
    {
        public string Filename = null;
        public ReqFileSelect(string filename)
        {
            Filename = filename;
            // A null filename makes Encoding.ASCII.GetBytes throw ArgumentNullException here,
            // before any Send.
            this.Request = new Cop(CopCommand.FileSelect, Encoding.ASCII.GetBytes(Filename));
        }

        override protected void parseRequest()
        {
            this.Filename = Encoding.ASCII.GetString(this.Request.DataArray);
        }
        override protected void parseResult()
        {

        }
    }
}
