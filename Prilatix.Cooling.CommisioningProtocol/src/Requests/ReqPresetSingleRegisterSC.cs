/*
 * Writes one value to one register. The constructor encodes the value by its MopDataType into a
 * PresetSingleRegister Mop, and parseResult only checks that the reply frame is ok. The
 * constructor taking a received Mop instead recovers the register address from it.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqPresetSingleRegisterSC : ReqBaseSC
    {
        public object Value;
        public ushort VarAddress;
        public int RetIndex;
        public MopDataType ValueType;

        public ReqPresetSingleRegisterSC(Mop protocol) : base(protocol)
        {
        }
        public ReqPresetSingleRegisterSC(ushort varAddress, bool value) : this(varAddress, value, MopDataType.uint8_bool)
        {

        }

        public ReqPresetSingleRegisterSC(ushort varAddress, object value, MopDataType type)
        {
            ValueType = type;
            VarAddress = varAddress;
            Value = value;
            // A type without a case leaves Request null, so Send then throws ProtocollException.
            switch (ValueType)
            {
                case MopDataType.NONE:
                case MopDataType.uint8_bool:
                    // The value is judged by its text: true, "TRUE" or 1 write 00 01, while false,
                    // 0 or 2 write 00 00.
                    if ((bool)Mop.Parse(value.ToString(), MopDataType.uint8_bool))
                    {
                        Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), new byte[] { 0x00, 0x01 } });
                    }
                    else
                    {
                        Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), new byte[2] });
                    }

                    break;
                case MopDataType.uint8:
                    // Convert.ToByte throws OverflowException for numbers outside 0 to 255.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt8ToBytes(Convert.ToByte(Value)) });
                    break;
                case MopDataType.int8:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int8ToBytes(Convert.ToSByte(Value)) });
                    break;
                case MopDataType.uint16:
                    // Two-byte types fill the register exactly, in big-endian order.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt16ToBytes(Convert.ToUInt16(Value)) });
                    break;
                case MopDataType.int16:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int16ToBytes(Convert.ToInt16(Value)) });
                    break;
                case MopDataType.uint32:
                    // Four bytes are passed but only the first two are sent, which in big-endian
                    // order are the high 16 bits: 0x00012345 writes 0x0001.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt32ToBytes(Convert.ToUInt32(Value)) });
                    break;
                case MopDataType.int32:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int32ToBytes(Convert.ToInt32(Value)) });
                    break;
                case MopDataType.uint8_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt8ToBytes(Convert.ToByte(Value)) });
                    break;
                case MopDataType.int8_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int8ToBytes(Convert.ToSByte(Value)) });
                    break;
                case MopDataType.uint16_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt16ToBytes(Convert.ToUInt16(Value)) });
                    break;
                case MopDataType.int16_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int16ToBytes(Convert.ToInt16(Value)) });
                    break;
                case MopDataType.uint32_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt32ToBytes(Convert.ToUInt32(Value)) });
                    break;
                case MopDataType.int32_t:
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.Int32ToBytes(Convert.ToInt32(Value)) });
                    break;
                case MopDataType.chararray:
                    // UTF-8 encoded; the first two bytes form the register, a one-byte string
                    // lands in the low byte, and an empty string makes the Mop constructor throw
                    // IndexOutOfRangeException.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(this.VarAddress), Mop.CharArrayToBytes(Convert.ToString(Value)) });
                    break;
                // Like uint32, only the first register of these wider types fits into the frame.
                case MopDataType.float32:
                    // The float's IEEE 754 bits are reinterpreted as a uint32 in host order and
                    // then written big-endian.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt32ToBytes(BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(Value)), 0)) });
                    break;
                case MopDataType.mac48:
                    // Value must already be a byte array, since the cast throws for anything else;
                    // only its first two bytes are sent.
                    Request = new Mop(MopCommand.PresetSingleRegister, new byte[][] { Mop.UInt16ToBytes(VarAddress), (byte[])Value });
                    break;

            }
        }

        protected override void parseRequest()
        {
            byte[] data = Request.DataArray;
            // The first two body bytes of a received frame are the register offset.
            VarAddress = Mop.ParseUInt(data, 0);
        }

        protected override bool parseResult()
        {
            // Repeats the ok check that Send has already made, so Success stays true and the reply
            // is always accepted.
            Success = Result.State == MopPState.ok;
            return true;
        }
    }
}
