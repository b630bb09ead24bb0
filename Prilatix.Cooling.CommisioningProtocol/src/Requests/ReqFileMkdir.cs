/*
 * Creates the directory named by Path, sent as ASCII bytes; parseRequest recovers Path from an
 * existing Cop's payload.
 */
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqFileMkdir : ReqBase
    {
        public string Path;

        public ReqFileMkdir(string path)
        {
            Path = path;
            // Encoding.ASCII turns non-ASCII characters into '?', so the name that is sent can
            // differ from Path.
            this.Request = new Cop(CopCommand.DirectoryCreate, Encoding.ASCII.GetBytes(this.Path));
        }

        override protected void parseRequest()
        {
            this.Path = Encoding.ASCII.GetString(this.Request.DataArray);
        }
        override protected void parseResult()
        {

        }
    }
}
