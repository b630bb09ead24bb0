/*
 * Writes one value by variable index: the constructor picks an encoding from CopDataType and
 * builds a ValueSetByIndex Cop holding the index from UIntToBytes followed by the encoded value.
 * Only the return code is read back. Built from an existing Cop instead, it recovers just Index
 * from the start of the payload.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqSetValue : ReqBase
    {
        public object Value;
        public uint Index;
        public int RetIndex;
        public CopDataType ValueType;

        public ReqSetValue(Cop protocol) : base(protocol)
        {
        }

        public ReqSetValue(uint index, bool value)
            : this(index, value, CopDataType.BOOL)
        {
        }

        public ReqSetValue(uint index, object value, CopDataType type)
        {
            ValueType = type;
            this.Index = index;
            this.Value = value;
            // A type outside the listed cases leaves Request null, so a later Send throws
            // ProtocollException "No request defined".
            switch (ValueType)
            {
                // NONE is encoded like BOOL: the value's text goes through Cop.Parse as BOOL and
                // is sent as four bytes ending in 1 or 0. A null value throws on ToString.
                case CopDataType.NONE:
                case CopDataType.BOOL:
                    if ((bool)Cop.Parse(value.ToString(), CopDataType.BOOL))
                        Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), new byte[4] { 0, 0, 0, 1 });
                    else
                        Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), new byte[4] { 0, 0, 0, 0 });
                    break;
                case CopDataType.SINT:
                    // Convert.ToSByte throws OverflowException outside -128 to 127, for example on
                    // 200; USINT likewise accepts only 0 to 255.
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.SIntToBytes(Convert.ToSByte(this.Value)));
                    break;
                case CopDataType.USINT:
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.USIntToBytes(Convert.ToByte(this.Value)));
                    break;
                case CopDataType.INT:
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.IntToBytes(Convert.ToInt32(this.Value)));
                    break;
                case CopDataType.UINT:
                    // Convert.ToUInt16 limits UINT to 0 to 65535; 70000 throws OverflowException
                    // before UIntToBytes runs.
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.UIntToBytes(Convert.ToUInt16(this.Value)));
                    break;
                case CopDataType.DINT:
                    // DINT and REAL throw NotImplementedException here, so values of those types
                    // cannot be built by this constructor.
                    throw new NotImplementedException();
                case CopDataType.UDINT:
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.UDIntToBytes(Convert.ToUInt32(this.Value)));
                    break;
                case CopDataType.REAL:
                    throw new NotImplementedException();
                case CopDataType.V_CHARARRAY:
                    this.Request = new Cop(CopCommand.ValueSetByIndex, Cop.UIntToBytes(this.Index), Cop.CharArrayToBytes(Convert.ToString(this.Value)));
                    break;
            }
            this.Index = index;
        }

        override protected void parseRequest()
        {
            byte[] b = this.Request.DataArray;
            this.Index = Cop.ParseUInt(b, 0);
        }

        override protected void parseResult()
        {
            // Send calls this only after RetState was Success, so Success stays true here.
            this.Success = (this.Result.RetState == CopReturnCode.Success);
        }
    }
}
