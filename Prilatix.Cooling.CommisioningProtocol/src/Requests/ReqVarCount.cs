/*
 * Asks how many variables the device has; Count is parsed with ParseUInt from offset 2 of the
 * reply payload and stays 0 after a failed exchange.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqVarCount : ReqBase
    {
        public uint Count;
        public uint Index;
        public string Name;

        public ReqVarCount(Cop protocol) : base(protocol)
        {
        }

        public ReqVarCount()
        {
            this.Request = new Cop(CopCommand.NumberOfVars, new byte[0]);
        }

        override protected void parseRequest()
        {
            
        }

        override protected void parseResult()
        {
            Count = Cop.ParseUInt(Result.DataArray, 2);
        }
    }
}
