/*
 * Builds and parses frames of a framed serial protocol. Each frame has a start byte, an address
 * byte, a two-byte big-endian total length, a command byte, the payload, a two-byte checksum from
 * CopCRC and an end byte. The payload constructor lays these bytes out and writes the checksum
 * last, while the byte-array constructor reads the header and checksum back. Both end in
 * createState, which sets State and RetState from the checksum, the length field and, for RetState
 * replies, the first payload byte. Static helpers convert between big-endian byte runs and
 * numbers, and Parse turns text into the value a CopDataType names.
 */
using System;
using System.Linq;
using System.Text;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public class Cop : IProtocol
    {
        /// <summary>
        /// Overhead around the payload: start, address, two length bytes, command, two checksum
        /// bytes and end make 8, so a frame with 3 payload bytes is 11 bytes long.
        /// </summary>
        private const ushort FCNT = 8; //Fremdkosten in Byte
        public const byte STX = 0x08;
        public const byte ETX = 0x09;
        public const byte Address = 0x00;
        public byte[] ByteArray { get; }
        public ushort CHK;
        public CopCommand CMD;
        public ushort DataLength;

        /// <summary>
        /// Copies the payload from index 5, after the five header bytes, up to the checksum; for an
        /// 11-byte frame that is bytes 5 to 7. A new array is returned on each read, or null when
        /// createState found no payload.
        /// </summary>
        public byte[] DataArray
        {
            get
            {
                if (State == CopPState.noData)
                {
                    return null;
                }
                else
                {
                    byte[] dataValues = new byte[ByteArray.Length - FCNT];
                    Array.Copy(ByteArray, 5, dataValues, 0, dataValues.Length);
                    return dataValues;
                }
            }
        }

        public CopPState State = CopPState.undefined; // state = state of cop not modbus
        /// <summary>
        /// Set to Success for accepted frames and to the first payload byte of a failed RetState
        /// reply; stays undefined when the frame has a protocol error.
        /// </summary>
        public CopReturnCode RetState = CopReturnCode.undefined;

        //return state machine
        public Cop()
        {
            // An instance made this way carries no frame and never runs createState, so State and
            // RetState keep their undefined defaults.
            CMD = CopCommand.RetState;
        }

        /// <summary>
        /// Re-parses the other instance's bytes, so State, CMD and the checksum fields are derived
        /// again rather than taken over.
        /// </summary>
        protected Cop(Cop protocol)
          : this(protocol.ByteArray)
        { }

        public Cop(byte[] data)
        {
            ByteArray = data;
            // The checksum is read big-endian from the two bytes before the end byte, and
            // DataLength is the header length field minus the 8 overhead bytes, so createState can
            // compare it with the real array size.
            CHK = ParseUInt(ByteArray, ByteArray.Length - 3);
            DataLength = (ushort)(ParseUInt(ByteArray, 2) - FCNT);
            CMD = (CopCommand)ByteArray[4];

            createState();
        }

        public Cop(CopCommand cmd, params byte[][] bytes)
        {
            CMD = cmd;
            // The arrays are copied in order into the payload and their summed length fixes the
            // frame size: arrays of 2 and 4 bytes give DataLength 6 and a 14-byte frame with 00 0E
            // in the length field.
            DataLength = (ushort)bytes.Sum(a => a.Length);
            ByteArray = new byte[DataLength + FCNT];

            ByteArray[0] = STX; // Startsymbol
            ByteArray[1] = Address; // ID
            // BitConverter returns host order, low byte first on a little-endian host, so index 1
            // is written to the high-byte slot to keep the field big-endian.
            byte[] length = BitConverter.GetBytes((ushort) ByteArray.Length);
            ByteArray[2] = length[1]; // Length high byte
            ByteArray[3] = length[0]; // Length low byte
            ByteArray[4] = (byte)cmd; // Commend byte

            int index = 5;
            foreach (var barr in bytes)
            {
                Buffer.BlockCopy(barr, 0, ByteArray, index, barr.Length);
                index += barr.Length;
            }

            ByteArray[ByteArray.Length - 1] = ETX; // Endsymbol

            // The checksum is computed while its own two slots are still zero; computeChecksum
            // skips those slots, so createState gets the same value when it recomputes over the
            // finished frame.
            CHK = CopCRC.computeChecksum( ByteArray, ByteArray.Length);
            length = BitConverter.GetBytes(CHK); // checksum bytes
            ByteArray[ByteArray.Length - 3] = length[1]; // checksum high byte
            ByteArray[ByteArray.Length - 2] = length[0]; // checksum low byte


            createState();
        }

        public override string ToString()
        {
            // A timeout frame prints as "no data"; otherwise the bytes print as dash-separated hex
            // pairs.
            if (State == CopPState.timeout)
                return "no data";

            return BitConverter.ToString(ByteArray);
        }

        public override bool Equals(object obj)
        {
            return ByteArray.SequenceEqual(((Cop)obj).ByteArray);
        }
        public override int GetHashCode()
        {
            return ByteArray.GetHashCode();
        }

        /// <summary>
        /// The checks run in order and the first one that fails decides: checksum mismatch, then a
        /// header length that disagrees with the array size, then an empty payload.
        /// </summary>
        private void createState()
        {
            State = CopPState.undefined;

            if (CHK != CopCRC.computeChecksum(ByteArray, ByteArray.Length))
            {
                State = CopPState.protocolError;
            }
            else if (DataLength != (ByteArray.Length - FCNT))
            {
                State = CopPState.protocolError;
            }
            else if (DataLength == 0)
            {
                State = CopPState.noData;
            }

            // A protocolError stays, with RetState undefined. Otherwise noData becomes ok and
            // Success, so returnError is the only other outcome.
            if(State != CopPState.protocolError && State != CopPState.noData && CMD == CopCommand.RetState && DataArray[0] != (byte)0)
            {
                // The noData test earlier in the condition keeps DataArray, which is null for an
                // empty payload, from being indexed here.
                State = CopPState.returnError;
                RetState = (CopReturnCode)DataArray[0];
            } else if (State != CopPState.protocolError)
            {
                State = CopPState.ok;
                RetState = CopReturnCode.Success;
            }
        }

        /// <summary>
        /// Reinterprets one byte as signed, so 0xFF gives -1.
        /// </summary>
        public static sbyte ParseSInt(byte[] data, int start)
        {
            return (sbyte)data[start];
        }

        #region parse
        /// <summary>
        /// Each multi-byte parser copies and reverses its bytes for BitConverter, which reads host
        /// order; on a little-endian host this reads the frame big-endian, so 01 02 gives 258.
        /// </summary>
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

        public static uint ParseUDInt(byte[] data, int start)
        {
            byte[] res = new byte[4];

            Array.Copy(data, start, res, 0, 4);
            Array.Reverse(res);

            return BitConverter.ToUInt32(res, 0);
        }
        #endregion

        #region tobytes

        public static byte[] UDIntToBytes(UInt32 value)
        {
            byte[] res = BitConverter.GetBytes(value);
            Array.Reverse(res);

            return res;
        }

        /// <summary>
        /// Widens to four big-endian bytes with the value last, so 5 becomes 00 00 00 05.
        /// </summary>
        internal static byte[] USIntToBytes(byte value)
        {
            Byte[] arr = new Byte[4];
            arr[0] = 0x00;
            arr[1] = 0x00;
            arr[2] = 0x00;
            arr[3] = value;
            return arr;
        }

        /// <summary>
        /// Only the low byte is kept, so -1 becomes 00 00 00 FF rather than FF FF FF FF.
        /// </summary>
        internal static byte[] SIntToBytes(sbyte value)
        {
            int val = value;
            Byte[] arr = new Byte[4];
            arr[0] = 0x00;
            arr[1] = 0x00;
            arr[2] = 0x00;
            arr[3] = (Byte)val;
            return arr;
        }

        /// <summary>
        /// Keeps just the low 16 bits in the last two of four bytes, so 0x12345 becomes 00 00 23
        /// 45.
        /// </summary>
        public static byte[] UIntToBytes(uint value)
        {
            ushort val = (ushort) value;
            Byte[] arr = BitConverter.GetBytes(val);
            return new byte[4] { 0x00, 0x00, arr[1], arr[0] };
        }

        public static byte[] UInt32ToBytes(uint value)
        {
            Byte[] arr = BitConverter.GetBytes(value);
            return new byte[4] { arr[3], arr[2], arr[1], arr[0] };
        }

        public static byte[] UIntToBytesShort(uint value)
        {
            ushort val = (ushort)value;
            Byte[] arr = BitConverter.GetBytes(val);
            return new byte[2] { arr[1], arr[0] };
        }

        internal static byte[] IntToBytes(int value)
        {
            byte[] res = BitConverter.GetBytes(value);
            Array.Reverse(res);

            return res;
        }

        /// <summary>
        /// UTF-8 bytes, with no length prefix or terminator.
        /// </summary>
        internal static byte[] CharArrayToBytes(string value)
        {
            byte[] res = Encoding.UTF8.GetBytes(value);

            return res;
        }
        #endregion

        /// <summary>
        /// Numbers go through the framework parsers, which throw on malformed or out-of-range text.
        /// BOOL accepts "true" in any case or "1" and maps all other text to false, REAL throws
        /// NotSupportedException, and NONE or any other type gives null.
        /// </summary>
        public static object Parse(string data, CopDataType type)
        {
            switch (type)
            {
                case CopDataType.BOOL:
                    if (data.Equals("True", StringComparison.OrdinalIgnoreCase) || data.Equals("1"))
                    {
                        return true;
                    }
                    return false;
                case CopDataType.USINT:
                    return byte.Parse(data);
                case CopDataType.SINT:
                    return sbyte.Parse(data);
                case CopDataType.INT:
                    return int.Parse(data);
                case CopDataType.UINT:
                    return uint.Parse(data);
                case CopDataType.DINT:
                    return int.Parse(data);
                case CopDataType.UDINT:
                    return uint.Parse(data);
                case CopDataType.REAL:
                    throw new NotSupportedException();
                case CopDataType.V_CHARARRAY:
                    return data;
                case CopDataType.NONE:
                default:
                    return null;
            }


        }
    }
}
