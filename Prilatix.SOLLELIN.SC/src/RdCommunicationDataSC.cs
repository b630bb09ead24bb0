/*
 * Describes one controller variable by register address, register type, data type and optional
 * length, and moves its value over an IConnection with register read and preset requests. Refresh
 * reads a char array register by register, two characters each, until a zero character; it reads a
 * uint16_t that has a length in one multi-register request, and anything else from a single
 * register. Commit refuses input registers and sends strings, arrays and 32-bit scalars as a
 * multiple-register preset, and other types as a single-register preset. The constructor checks
 * MaxDataLength first: it must be set for char arrays, and it may only be set for char arrays or
 * uint16_t.
 */
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.Cooling.CommisioningProtocol.Requests;
using System;
using System.Linq;
using System.Text;

namespace Prilatix.SOLLELIN.SC
{
    public class RdCommunicationDataSC : AbstractCommunicationData
    {
        /// <summary>
        /// First register of the value; a char array spans consecutive registers from here, one
        /// register per two characters.
        /// </summary>
        public ushort VarAddress;
        /// <summary>
        /// Read here only by ToString; stays "no name" unless a caller sets it.
        /// </summary>
        public string Name = "no name";
        /// <summary>
        /// Decides which requests are built; Commit refuses InputRegister.
        /// </summary>
        public MopRegisterType RegisterType;
        public MopDataType ControllerDataType;
        public Cop Req_Protocol;

        public RdCommunicationDataSC(ushort varAddress, MopDataType dataType, MopRegisterType registerType) : this(varAddress, dataType, registerType, 0)
        {
        }

        /// <summary>
        /// maxlength counts characters for chararray and is the register count for uint16_t; every
        /// other type must pass 0. So float32 with 4 throws, chararray with 0 throws, and uint16_t
        /// with 0 is a plain single-register value.
        /// </summary>
        public RdCommunicationDataSC(ushort varAddress, MopDataType dataType, MopRegisterType registerType, int maxlength)
        {
            if (dataType != MopDataType.chararray && dataType != MopDataType.uint16_t && maxlength != 0)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "maxLength is only meant for chararrays and uint16_t to retrieve raw data sections");
            }
            if (dataType == MopDataType.chararray && maxlength == 0)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "CHARARRAY must initialized with maxLength");
            }
            this.VarAddress = varAddress;
            this.RegisterType = registerType;
            this.ControllerDataType = dataType;
            this.MaxDataLength = maxlength;
        }

        public override object Refresh(IConnection connection)
        {
            object result;
            if (this.ControllerDataType == MopDataType.chararray)
            {
                var retVal = new System.Text.StringBuilder();

                // i counts characters, so register VarAddress + i/2 holds characters i and i+1.
                // MaxDataLength 6 reads at most registers VarAddress, +1 and +2, and an odd length
                // such as 5 still reads three registers and can yield six characters.
                for (uint i = 0; i < this.MaxDataLength; i += 2)
                {
                    // Each request reads one register and is expected to return its two characters
                    // as a char array, the first at index 0.
                    var registerChars = (char[])new ReqReadRegisterSC((ushort)(this.VarAddress + i / 2), this.RegisterType, this.ControllerDataType, 1)
                        .Send<ReqReadRegisterSC>(connection)
                        .Value;

                    // A null result skips that register without ending the loop, so its characters
                    // are simply missing from the string.
                    if (registerChars != null)
                    {
                        // A zero character ends the string, matching the zero padding Commit
                        // writes: registers 'A','B' then 'C',0 give "ABC" and stop further reads.
                        if (registerChars[0] == 0)
                        {
                            break;
                        }
                        else
                        {
                            retVal.Append(registerChars[0]);
                        }

                        if (registerChars[1] == 0)
                        {
                            break;
                        }
                        else
                        {
                            retVal.Append(registerChars[1]);
                        }
                    }
                }
                result = retVal.ToString();
            }
            else if (this.ControllerDataType == MopDataType.uint16_t && this.MaxDataLength != 0)
            {
                // Reads MaxDataLength registers in one request and returns the request's value
                // unconverted; the count is passed as a byte.
                result = new ReqReadRegisterSC(this.VarAddress, this.RegisterType, this.ControllerDataType, (byte)this.MaxDataLength).Send<ReqReadRegisterSC>(connection).Value;
            }
            else
            {
                // Every other type, 32-bit ones included, is one request with count 1, and its
                // value is returned as is.
                result = new ReqReadRegisterSC(this.VarAddress, this.RegisterType, this.ControllerDataType, 1).Send<ReqReadRegisterSC>(connection).Value;
            }
            return result;
        }

        public override void Commit(IConnection connection, object value)
        {
            // Writes without retry.
            this.Commit(connection, value, false);
        }

        public override void Commit(IConnection connection, object value, bool retry)
        {
            // Checked first, so none of the branches below ever run for an input register.
            if (this.RegisterType == MopRegisterType.InputRegister)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "InputRegisters are read only");
            }
            if (this.ControllerDataType == MopDataType.chararray)
            {
                // The string is ASCII-encoded into a zero-filled buffer of MaxDataLength bytes:
                // "AB" with length 6 becomes 'A','B',0,0,0,0. A string longer than MaxDataLength
                // makes Array.Copy throw.
                byte[] bytes = Encoding.ASCII.GetBytes((string)value);
                byte[] array = new byte[this.MaxDataLength];
                Array.Copy(bytes, array, bytes.Length);
                new ReqPresetMultipleRegisterSC(array, this.VarAddress).Send<ReqPresetMultipleRegisterSC>(connection, retry);
            }
            else if (this.RegisterType != MopRegisterType.InputRegister && value.GetType().IsArray && this.ControllerDataType == MopDataType.float32)
            {
                // Any array given for a float32 variable is cast to uint[], so it must already
                // hold raw 32-bit patterns. Each pattern becomes four bytes in BitConverter's
                // platform byte order.
                new ReqPresetMultipleRegisterSC(((uint[])value).SelectMany((uint i) => { return BitConverter.GetBytes(i); }).ToArray(), this.VarAddress).Send<ReqPresetMultipleRegisterSC>(connection, retry);
            }
            else if (this.RegisterType != MopRegisterType.InputRegister && value is uint[] && this.ControllerDataType == MopDataType.uint32)
            {
                // A uint array for a UINT_32 register (an upload chunk) goes out as consecutive
                // big-endian words.
                new ReqPresetMultipleRegisterSC(((uint[])value).SelectMany(Mop.UInt32ToBytes).ToArray(), this.VarAddress).Send<ReqPresetMultipleRegisterSC>(connection, retry);
            }
            else if (this.RegisterType != MopRegisterType.InputRegister && (this.ControllerDataType == MopDataType.float32 || this.ControllerDataType == MopDataType.int32 || this.ControllerDataType == MopDataType.mac48 || this.ControllerDataType == MopDataType.uint32))
            {
                // Scalar 32-bit types, mac48 included, are reduced to one 32-bit pattern by
                // ToRegisterBits and sent as the four bytes from Mop.UInt32ToBytes.
                new ReqPresetMultipleRegisterSC(Mop.UInt32ToBytes(this.ToRegisterBits(value)), this.VarAddress).Send<ReqPresetMultipleRegisterSC>(connection, retry);
            }
            else
            {
                // The remaining types go out as a single register; the request gets the untouched
                // value together with the data type.
                new ReqPresetSingleRegisterSC(this.VarAddress, value, this.ControllerDataType).Send<ReqPresetSingleRegisterSC>(connection, retry);
            }
        }

        /// <summary>
        /// Returns the raw bit pattern for a 32-bit write. float32 1.0 gives 0x3F800000 and int32
        /// -1 gives 0xFFFFFFFF. Anything else goes through Convert.ToUInt32, which throws for
        /// negative or too large values.
        /// </summary>
        private uint ToRegisterBits(object value)
        {
            if (this.ControllerDataType == MopDataType.float32)
            {
                return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0);
            }
            if (this.ControllerDataType == MopDataType.int32)
            {
                return unchecked((uint)Convert.ToInt32(value));
            }
            return Convert.ToUInt32(value);
        }

        public override string ToString()
        {
            // Gives for example "no name[chararray/16]" when a length is set and "no
            // name[float32]" when it is not.
            if (this.MaxDataLength > 0)
            {
                return this.Name + "[" + this.ControllerDataType.ToString() + "/" + this.MaxDataLength.ToString() + "]";
            }
            return this.Name + "[" + this.ControllerDataType.ToString() + "]";
        }
    }
}
