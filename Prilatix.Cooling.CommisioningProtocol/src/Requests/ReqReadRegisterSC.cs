/*
 * Reads one or more variables of one MopDataType from holding or input registers. The constructor
 * turns the type and count into a register count and builds the read request. parseResult checks
 * the reply's byte count against that count and decodes the first variable into Value; for
 * uint16_t with more than one register, it decodes all registers into an array.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqReadRegisterSC : ReqBaseSC
    {
        public object Value;
        public ushort VarAddress;
        public ushort RetVarAddress;
        public ushort TotalAmountOfRegistersToRead; // Name in Specification is Length
        public MopDataType DataType;
        public MopRegisterType RegisterType;
        private MopCommand CMD;
        public byte AmountOfRegistersToRead;

        public ReqReadRegisterSC(Mop protocol) : base(protocol)
        {

        }

        public ReqReadRegisterSC(ushort varAddress, MopRegisterType registerType, MopDataType dataType, byte amountOfVarsToRead = 0x01)
        {
            VarAddress = varAddress;
            DataType = dataType;
            RegisterType = registerType;
            // Holding registers use ReadHoldingRegister; every other register type uses
            // ReadInputRegister.
            CMD = (registerType == MopRegisterType.HoldingRegister) ? MopCommand.ReadHoldingRegister : MopCommand.ReadInputRegister;
            AmountOfRegistersToRead = Mop.DataTypeToNumberOfRegisters(DataType);
            // Each variable uses one, two or (a MAC address) three registers depending on its
            // type. For example, three uint32 values means 6 registers.
            TotalAmountOfRegistersToRead = (ushort)(AmountOfRegistersToRead * amountOfVarsToRead);
            Request = new Mop(CMD, new byte[][] { Mop.UInt16ToBytes(VarAddress), Mop.UInt16ToBytes(TotalAmountOfRegistersToRead) });
        }

        protected override void parseRequest()
        {
        }

        protected override bool parseResult()
        {
            byte[] data = Result.DataArray;
            // Each register is two bytes, so reading two uint32 values (4 registers) expects a
            // byte count of 8. A mismatch returns false, and Send then tries again.
            byte readDataLength  = (byte) (TotalAmountOfRegistersToRead * 2);
            byte responseDataLength = data[0];

            if(readDataLength != responseDataLength)
            {
                Logger.GetLogger(this, "parseResult()").Error("The submitted amount of registers does not comply with the request");
                return false;
            }

            switch (DataType)
            {
                case MopDataType.NONE:
                case MopDataType.uint8_bool:
                    // Booleans yield the int 0 or 1, not a bool; any nonzero bit in the first
                    // register gives 1.
                    if (data[1] == 0x00 && data[2] == 0x00)                   
                        Value = 0;                    
                    else
                        Value = 1;
                    break;
                case MopDataType.int8:
                    // Eight-bit types sit in the low byte of the first register, data[2].
                    Value = Mop.ParseSInt(data, 2);
                    break;
                case MopDataType.uint8:
                    Value = Mop.ParseSUInt(data, 2);
                    break;
                case MopDataType.int16:
                    // Wider types start at data[1], right after the byte count, and are read
                    // big-endian, so the first register holds the high word of a 32-bit value.
                    Value = Mop.ParseInt(data, 1);
                    break;
                case MopDataType.uint16:
                    Value = Mop.ParseUInt(data, 1);
                    break;
                case MopDataType.int32:
                    Value = Mop.ParseDInt(data, 1);
                    break;
                case MopDataType.uint32:
                    Value = Mop.ParseUDInt(data, 1);
                    break;
                case MopDataType.int8_t:
                    Value = Mop.ParseSInt(data, 2);
                    break;
                case MopDataType.uint8_t:
                    Value = Mop.ParseSUInt(data, 2);
                    break;
                case MopDataType.int16_t:
                    Value = Mop.ParseInt(data, 1);
                    break;
                case MopDataType.uint16_t:
                    // With more than one register, every register is returned as a ushort array;
                    // with one, as a single ushort.
                    if(TotalAmountOfRegistersToRead != 0x01)
                        Value = Mop.ParseUIntArray(data, 1);
                    else
                        Value = Mop.ParseUInt(data, 1);
                    break;
                case MopDataType.int32_t:
                    Value = Mop.ParseDInt(data, 1);
                    break;
                case MopDataType.uint32_t:
                    Value = Mop.ParseUDInt(data, 1);
                    break;
                case MopDataType.chararray:
                    // Only the first register is decoded as text, each byte cast directly to a
                    // char.
                    char[] chars = new char[2];
                    chars[0] = (char)data[1];
                    chars[1] = (char)data[2];
                    Value = chars;
                    break;
                case MopDataType.float32:
                    // Big-endian like the other 32-bit types.
                    Value = BitConverter.ToSingle(BitConverter.GetBytes(Mop.ParseUDInt(data, 1)), 0);
                    break;
                case MopDataType.mac48:
                    // A MAC address spans three registers, read as six raw bytes.
                    byte[] mac = new byte[6];
                    Array.Copy(data, 1, mac, 0, 6);
                    Value = mac;
                    break;
                default:
                    // Types without a case give 0.
                    Value = 0;
                    break;
            }
            return true;
        }
    }
}
