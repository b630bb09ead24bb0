/*
 * Writes a byte buffer to consecutive registers starting at varAddress; the reply needs no
 * decoding, so any ok reply counts as parsed.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqPresetMultipleRegisterSC : ReqBaseSC
    {
        public string Filename;

        public ReqPresetMultipleRegisterSC(byte[] buffer, ushort varAddress)
        {
            Request = new Mop(MopCommand.PresetMultipleRegisters, new byte[][] { Mop.UInt16ToBytes(varAddress), buffer });
        }

        protected override void parseRequest()
        {
        }

        protected override bool parseResult()
        {
            return true;
        }
    }
}
