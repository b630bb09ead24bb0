/*
 * Builds and parses frames for a Modbus-style register protocol: slave id, function code, a
 * command-specific body and a two-byte CRC from MopCRC with its low byte first. The command
 * constructor lays out read, single-write and multi-write requests, and the byte-array constructor
 * reads a received frame. Both finish in createState, which checks CRC and length and sets State.
 * Static helpers convert big-endian byte runs to and from numbers, map a MopDataType to its
 * register count and parse text into the matching value.
 */
using System;
using System.Linq;
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public class Mop : IProtocol
    {
        private const ushort FCNT = 8; //Fremdkosten in Byte
        /// <summary>
        /// Bytes outside the body: slave id, function code and the two CRC bytes.
        /// </summary>
        private const ushort MessageFrame = 4;
        /// <summary>
        /// Size of a read or single-write request: six header and body bytes plus two CRC bytes.
        /// </summary>
        private const ushort MinRequestLength = 8;
        public byte[] ByteArray { get; set; }
        public ushort CHK;
        public MopCommand CMD;
        public ushort DataLength;

        /// <summary>
        /// Everything between the function code and the CRC, from index 2 on. In a read response
        /// its first byte is the byte count, followed by the register data. Null when createState
        /// found no data.
        /// </summary>
        public byte[] DataArray
        {
            get
            {
                if (State == MopPState.noData)
                {
                    return null;
                }
                else
                {
                    byte[] dataValues = new byte[ByteArray.Length - MessageFrame];
                    Array.Copy(ByteArray, 2, dataValues, 0, dataValues.Length);
                    return dataValues;
                }
            }
        }

        public MopPState State = MopPState.undefined;

        //return state machine
        public Mop()
        {
            CMD = MopCommand.RetState;
        }

        protected Mop(Mop protocol)
          : this (protocol.ByteArray)
        {}

        public Mop(byte[] data)
        {
            ByteArray = data;
            // Reading the last two bytes big-endian yields the same byte-swapped value that
            // MopCRC.ComputeChecksum returns, so createState can compare the two directly.
            CHK = ParseUInt(ByteArray, ByteArray.Length - 2);
            CMD = (MopCommand)ByteArray[1];
            if(CMD == MopCommand.ReadHoldingRegister || CMD == MopCommand.ReadInputRegister)
            {
                // A read response gives its own length in the byte-count field, and one is added
                // for that field itself: 01 03 02 12 34 plus two CRC bytes gives DataLength 3,
                // which matches 7 - 4.
                DataLength = (ushort)(ByteArray[2] + 1);
            } else
            {
                // For other commands the length comes from the array itself, so createState's
                // length check always passes for them.
                DataLength = (ushort)(ByteArray.Length - MessageFrame);
            }
            createState();
        }

        public Mop(MopCommand cmd, params byte[][] bytes)
        {
            CMD = cmd;
            int count;
            // If length of virtual register exceeds DataLength, one byte of padding will be added
            if (cmd == MopCommand.PresetSingleRegister)
            {
                // bytes[0] is the two-byte register offset and bytes[1] the value, which must hold
                // at least one byte. A one-byte value goes into the low byte with a zero high
                // byte, and of a longer value only the first two bytes are sent.
                ByteArray = new byte[MinRequestLength];
                ByteArray[0] = 0x01; // SlaveID
                ByteArray[1] = (byte)cmd;  // function code

                ByteArray[2] = bytes[0][0]; // load registerOffset
                ByteArray[3] = bytes[0][1];

                if (bytes[1].Length == 1)
                {
                    ByteArray[4] = 0x00; // load value
                    ByteArray[5] = bytes[1][0];
                }
                else
                {
                    ByteArray[4] = bytes[1][0]; // load value
                    ByteArray[5] = bytes[1][1];
                }
            }
            else if (cmd == MopCommand.PresetMultipleRegisters)
            {
                // The byte count comes from bytes[1] alone, rounded up to even: 5 data bytes
                // become 6, giving 3 registers and a 15-byte frame with one zero pad byte before
                // the CRC.
                ushort datalength = (ushort)bytes[1].Length;

                // Padding
                if (datalength % 2 != 0)
                {
                    datalength++;
                }
                // Length in Words
                ushort wordLength = (ushort)(datalength / 2); 
                ByteArray = new byte[MinRequestLength + datalength + 1];
                ByteArray[0] = 0x01; // SlaveID
                ByteArray[1] = (byte)cmd;  // function code

                ByteArray[2] = bytes[0][0]; // load registerOffset
                ByteArray[3] = bytes[0][1];

                ByteArray[4] = (byte)(wordLength >> 8); // load new registerLength
                ByteArray[5] = (byte)(wordLength & 0xFF);

                // This field is one byte, so counts above 255 keep only their low 8 bits.
                ByteArray[6] = (byte)(datalength); // byteLength of the data
                count = 7;

                // Every array after the offset is copied, but the frame was sized from bytes[1]
                // only, so callers pass exactly two arrays.
                foreach (var barr in bytes.Skip(1))
                {
                    Buffer.BlockCopy(barr, 0, ByteArray, count, barr.Length);
                    count += barr.Length;
                }
            } else // cmd == ReadHoldingRegister or ReadInputRegister
            {
                // Read request: bytes[1] is the two-byte register count, used as given.
                ByteArray = new byte[MinRequestLength];
                ByteArray[0] = 0x01; // SlaveID
                ByteArray[1] = (byte)cmd;  // function code

                ByteArray[2] = bytes[0][0]; // load registerOffset
                ByteArray[3] = bytes[0][1];

                ByteArray[4] = bytes[1][0]; // load registerLength
                ByteArray[5] = bytes[1][1];
            }

            // ComputeChecksum returns the CRC with its bytes swapped, so on a little-endian host
            // GetBytes puts the CRC's low byte at index 1, and that byte is written first.
            CHK = MopCRC.ComputeChecksum(ByteArray, ByteArray.Length - 2);
            byte[] data = BitConverter.GetBytes(CHK);
            // checksum bytes
            ByteArray[ByteArray.Length - 2] = data[1]; //checksum low beyte
            ByteArray[ByteArray.Length - 1] = data[0]; //checksum high beyte

            // Built frames always pass the length check; an 8-byte read request gets DataLength 4.
            DataLength = (ushort)(ByteArray.Length - MessageFrame);

            createState();
        }

        public override string ToString()
        {
            if (State == MopPState.timeout)
                return "no data";

            return BitConverter.ToString(ByteArray);
        }

        public override bool Equals(object obj)
        {
            return ByteArray.SequenceEqual(((Mop)obj).ByteArray);
        }
        public override int GetHashCode()
        {
            return ByteArray.GetHashCode();
        }

        /// <summary>
        /// Stops at the first failing check: CRC, then length, then an empty body. A read response
        /// with byte count 0 has DataLength 1 and is also noData; only a frame that passes every
        /// check becomes ok.
        /// </summary>
        private void createState()
        {
            State = MopPState.undefined;

            if (CHK != MopCRC.ComputeChecksum(ByteArray, ByteArray.Length - 2))
            {
                State = MopPState.protocolError;
                return;
            }

            if (DataLength != (ByteArray.Length - MessageFrame))
            {
                State = MopPState.protocolError;
                return;
            }

            if (DataLength == 0)
            {
                State = MopPState.noData;
                return;
            }

            if ((CMD == MopCommand.ReadHoldingRegister || CMD == MopCommand.ReadInputRegister) && DataLength == 1)
            {
                State = MopPState.noData;           
                return;
            }

            State = MopPState.ok;
        }

        public static sbyte ParseSInt(byte[] data, int start)
        {
            return (sbyte)data[start];
        }

        #region parse
        public static Int16 ParseInt(byte[] data, int start)
        {
            byte[] res = new byte[2];
            
            Array.Copy(data, start, res, 0, 2);
            Array.Reverse(res);

            return BitConverter.ToInt16(res, 0);
        }

        public static int ParseDInt(byte[] data, int start)
        {
            byte[] res = new byte[4];
    
            Array.Copy(data, start, res, 0, 4);
            Array.Reverse(res);
            
            return BitConverter.ToInt32(res, 0);
        }

        public static byte ParseSUInt(byte[] data, int start)
        {
            return data[start];
        }

        public static ushort ParseUInt(byte[] data, int start)
        {
            byte[] res = new byte[2];
            
            Array.Copy(data, start, res, 0, 2);
            Array.Reverse(res);

            return BitConverter.ToUInt16(res, 0);
        }

        /// <summary>
        /// Reads every full two-byte big-endian register from start to the end of the array and
        /// drops an odd trailing byte. BlockCopy offsets are in bytes, so pair i lands in element
        /// i/2: 06 00 01 00 02 00 03 with start 1 gives 1, 2, 3.
        /// </summary>
        public static ushort[] ParseUIntArray(byte[] data, int start)
        {
            int count = (data.Length - start) / 2;
            ushort[] result = new ushort[count];
            for(int i = 0; i < count * 2; i+=2)
            {
                byte[] splits = new byte[2];
                Array.Copy(data, i+start, splits, 0, 2);
                Array.Reverse(splits);
                System.Buffer.BlockCopy(splits, 0, result, i, 2);
            }
            if(result.Length != 32)
            {
                Console.WriteLine("");
            }
            return result;
        }

        public static uint ParseUDInt(byte[] data, int start)
        {
            byte[] res = new byte[4];

            Array.Copy(data, start, res, 0, 4);
            Array.Reverse(res);

            return BitConverter.ToUInt32(res, 0);
        }

        /// <summary>
        /// Returns 2 registers for the 32-bit types, 3 for a MAC address and 1 register for every
        /// other type.
        /// </summary>
        public static byte DataTypeToNumberOfRegisters(MopDataType dataTYpe)
        {
            byte val = 0x01;
            if(dataTYpe == MopDataType.int32 || dataTYpe == MopDataType.uint32 || dataTYpe == MopDataType.int32_t || dataTYpe == MopDataType.uint32_t || dataTYpe == MopDataType.float32)
            {
                val = 0x02;
            }
            else if (dataTYpe == MopDataType.mac48)
            {
                val = 0x03;
            }
            return val;
        }
        #endregion

        #region tobytes   
        /// <summary>
        /// Returns one byte; on a little-endian host res[0] is the value itself, and the
        /// single-write frame then adds a zero high byte.
        /// </summary>
        internal static byte[] UInt8ToBytes(byte value)
        {
            byte[] res = BitConverter.GetBytes((short)value);

            return new byte[1] { res[0]};
        }

        /// <summary>
        /// BitConverter has no sbyte overload, so the value widens to short and its low byte is
        /// kept, 0xFF for -1, which is sent as register 0x00FF.
        /// </summary>
        internal static byte[] Int8ToBytes(sbyte value)
        {
            byte[] res = BitConverter.GetBytes(value);

            return new byte[1] { res[0] };
        }

        /// <summary>
        /// These helpers produce big-endian order by taking BitConverter's bytes in reverse, which
        /// assumes a little-endian host: 0x1234 becomes 12 34.
        /// </summary>
        public static byte[] UInt16ToBytes(ushort value)
        {
            byte[] res = BitConverter.GetBytes(value);

            return new byte[2] { res[1], res[0] };
        }

        internal static byte[] Int16ToBytes(short value)
        {
            byte[] res = BitConverter.GetBytes(value);

            return new byte[2] { res[1], res[0] }; ;
        }

        public static byte[] UInt32ToBytes(uint value)
        {
            byte[] res = BitConverter.GetBytes(value);

            return new byte[4] { res[3], res[2], res[1], res[0] };
        }

        internal static byte[] Int32ToBytes(int value)
        {
            byte[] res = BitConverter.GetBytes(value);

            return new byte[4] { res[3], res[2], res[1], res[0] };
        }

        internal static byte[] CharArrayToBytes(string value)
        {
            byte[] res = Encoding.UTF8.GetBytes(value);

            return res;
        }
        #endregion

        /// <summary>
        /// Booleans and integers follow the same text rules as Cop.Parse. chararray returns the
        /// text unchanged, and float32, mac48, NONE and any other type give null.
        /// </summary>
        public static object Parse(string data, MopDataType type)
        {
            switch (type)
            {
                case MopDataType.uint8_bool:
                    if(data.Equals("True", StringComparison.OrdinalIgnoreCase) || data.Equals("1")) {
                        return true;
                    }
                    return false;
                case MopDataType.uint8:
                    return byte.Parse(data);
                case MopDataType.int8:
                    return sbyte.Parse(data);
                case MopDataType.uint8_t:
                    return byte.Parse(data);
                case MopDataType.int8_t:
                    return sbyte.Parse(data);
                case MopDataType.uint16:
                    return ushort.Parse(data);
                case MopDataType.int16:
                    return Int16.Parse(data);
                case MopDataType.uint16_t:
                    return ushort.Parse(data);
                case MopDataType.int16_t:
                    return Int16.Parse(data);
                case MopDataType.int32:
                    return int.Parse(data);
                case MopDataType.uint32:
                    return uint.Parse(data);
                case MopDataType.int32_t:
                    return int.Parse(data);
                case MopDataType.uint32_t:
                    return uint.Parse(data);
                case MopDataType.chararray:
                    return data;
                case MopDataType.NONE:
                default:
                    return null;
            }
        }
    }
}
