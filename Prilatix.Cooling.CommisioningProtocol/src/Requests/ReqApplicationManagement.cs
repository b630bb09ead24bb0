/*
 * Sends one Application command whose single payload byte is a CopApplicationCmd; nothing is read
 * from the reply beyond Send's Success check.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqApplicationManagement : ReqBase
    {
        public uint Count;

        public ReqApplicationManagement(Cop protocol) : base(protocol)
        {
        }

        public ReqApplicationManagement(CopApplicationCmd cmd)
        {
            // Convert.ToByte takes the enum's underlying value, so start sends 0x02.
            this.Request = new Cop(CopCommand.Appllication, new byte[] { Convert.ToByte(cmd) });
        }

        override protected void parseRequest()
        {
        }

        override protected void parseResult()
        {
        }
    }
}
