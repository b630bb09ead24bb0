/*
 * Answers an upgrade confirmation with one byte, 1 for true and 0 for false, the same values as
 * CopConfirm yes and no.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqUpgradeConfirm : ReqBase
    {
        public ReqUpgradeConfirm(bool confirm)
        {
            Byte b = 0;
            if (confirm)
            {
                b = 1;
            }
            Request = new Cop(CopCommand.UpgradeConfirm, new byte[] { b });
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {

        }
    }
}
