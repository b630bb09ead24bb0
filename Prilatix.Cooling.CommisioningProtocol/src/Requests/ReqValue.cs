/*
 * Reads one value by variable index. The reply must echo the requested index, and a type code at
 * byte 8 decides how the value bytes are decoded into Value. Built from an existing Cop instead,
 * it recovers only Index.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqValue : ReqBase
    {
        public object Value;
        public uint Index;
        public uint RetIndex;
        public CopDataType ValueType;

        public ReqValue(Cop protocol) : base(protocol)
        {
        }

        public ReqValue(uint index)
        {
            this.Request = new Cop(CopCommand.ValueGetByIndex, Cop.UIntToBytes(index));
            this.Index = index;
        }

        override protected void parseRequest()
        {
            byte[] d = Request.DataArray;
            Index = Cop.ParseUInt(d, 0);
        }

        override protected void parseResult()
        {
            byte[] d = Result.DataArray;
            RetIndex = Cop.ParseUDInt(d, 0);
            // RetIndex and ValueType are set before the index check, so a mismatch still leaves
            // both updated.
            ValueType = (CopDataType)d[8];
            if (Index != RetIndex)
            {
                // ReqBase.Send catches this, reports Success false, and leaves Value unchanged.
                throw new ProtocollException(ProtocollExcetionState.wrongAnswer, "The submitted index does not comply with the request");
            }
            switch (ValueType)
            {
                case CopDataType.NONE:
                case CopDataType.BOOL:
                    // Booleans come back as the int 0 or 1 taken from byte 7, not as bool; NONE is
                    // handled the same way.
                    if (d[7] == 0) Value = 0; else Value = 1;
                    break;
                case CopDataType.SINT:
                    // One-byte kinds are read at offset 7, INT and UINT at 6, and DINT, UDINT and
                    // REAL at 4; a payload too short for the read throws, and Send catches it.
                    Value = Cop.ParseSInt(d, 7);
                    break;
                case CopDataType.USINT:
                    Value = Cop.ParseSUInt(d, 7);
                    break;
                case CopDataType.INT:
                    Value = Cop.ParseInt(d, 6);
                    break;
                case CopDataType.UINT:
                    Value = Cop.ParseUInt(d, 6);
                    break;
                case CopDataType.DINT:
                    Value = Cop.ParseDInt(d, 4);
                    break;
                case CopDataType.UDINT:
                    Value = Cop.ParseUDInt(d, 4);
                    break;
                case CopDataType.REAL:
                    // BitConverter.ToSingle reads bytes 4 to 7 in the machine's byte order.
                    Value = BitConverter.ToSingle(d, 4);
                    break;
                case CopDataType.V_CHARARRAY:
                    Value = (char)d[4];
                    break;
                default:
                    // Unknown type codes give 0.
                    Value = 0;
                    break;
            }
        }
    }
}
