/*
 * Looks up a variable's index by name, sent as ASCII; parseRequest recovers Name from an existing
 * Cop's payload.
 */
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqVarIndex : ReqBase
    {
        public uint Index;
        public string Name;

        public ReqVarIndex(Cop protocol) : base(protocol)
        {
        }

        public ReqVarIndex(string varname)
        {
            this.Request = new Cop(CopCommand.VariableIndex, Encoding.ASCII.GetBytes(varname));
            this.Name = varname;
        }

        override protected void parseRequest()
        {
            this.Name = Encoding.ASCII.GetString(this.Request.DataArray);
        }

        override protected void parseResult()
        {

            if (this.Result.RetState == CopReturnCode.Success)
            {
                // ParseUDInt reads from the start of the reply payload; Index stays 0 when the
                // exchange fails.
                this.Index = Cop.ParseUDInt(this.Result.DataArray, 0);
            }
        }
    }
}
