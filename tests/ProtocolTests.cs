/*
 * Tests the COP and Modbus (MOP) request classes without a device. The frames they build are
 * compared byte for byte with expected frames. Replies are fed back through ReplyLink, and the
 * test checks how each request parses them.
 */
using System;
using System.Linq;
using System.Text;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.Cooling.CommisioningProtocol.Requests;
using Xunit;

namespace Prilatix.Tests
{
    public class ProtocolTests
    {
        /// <summary>A link that answers every request with one fixed frame.</summary>
        private class ReplyLink : IConnection
        {
            private readonly byte[] _reply;
            public ReplyLink(string hex) { _reply = Bytes(hex); }
            public event EventHandler<EventArgs> ConnectionTimeoutHandler;
            public ConnectionState ConnectionState => ConnectionState.Idle;
            public string Name => "reply";
            public bool AcceptTimeout { get; set; } = true;
            public bool DoRetry { get; set; }
            public bool IsOnline => true;
            /// <summary>
            /// The reply type follows the request type: a Mop for Modbus requests and a Cop for
            /// everything else. The request bytes themselves are ignored.
            /// </summary>
            public IProtocol Send(IProtocol request) => request is Mop ? (IProtocol)new Mop(_reply) : new Cop(_reply);
            public bool Open() => true;
            public void Close() { }
            public void ForceClose() { }
            public void OnRaiseTimeout(EventArgs e) { }
        }

        /// <summary>
        /// Parses space-separated hex pairs, so "08 2C" becomes 0x08 and 0x2C.
        /// </summary>
        private static byte[] Bytes(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();

        /// <summary>Wraps data in a COP frame; its CRC is checked against known values in CrcsMatchKnownCheckValues.</summary>
        private static string Frame(CopCommand cmd, params byte[] data) => BitConverter.ToString(new Cop(cmd, data).ByteArray).Replace('-', ' ');

        [Fact]
        public void RequestsBuildTheFramesOfTheProtocol()
        {
            // Each COP frame here starts with 0x08 and ends with 0x09. ReqValue(5) sends its index
            // big-endian as 00 00 00 05, and ReqSetValue adds 300 as 00 00 01 2C before the two
            // CRC bytes.
            Assert.Equal(Bytes("08 00 00 08 08 BC EB 09"), new ReqVarCount().Request.ByteArray);
            Assert.Equal(Bytes("08 00 00 0C 0B 00 00 00 05 8A 68 09"), new ReqValue(5).Request.ByteArray);
            Assert.Equal(Bytes("08 00 00 10 0A 00 00 00 05 00 00 01 2C A0 DD 09"), new ReqSetValue(5, 300, CopDataType.UINT).Request.ByteArray);
            // In the Modbus read, 01 is the unit, 04 is the read-input-registers function and 0F
            // AA = 4010 is the start register. A count of 1 and the CRC follow.
            Assert.Equal(Bytes("01 04 0F AA 00 01 12 FE"), new ReqReadRegisterSC(4010, MopRegisterType.InputRegister, MopDataType.uint8).Request.ByteArray);
        }

        [Theory]
        [InlineData(CopDataType.BOOL, new byte[] { 0, 0, 0, 1 }, 1)]
        [InlineData(CopDataType.USINT, new byte[] { 0, 0, 0, 200 }, (byte)200)]
        [InlineData(CopDataType.INT, new byte[] { 0, 0, 0xFF, 0x38 }, (short)-200)]
        [InlineData(CopDataType.UINT, new byte[] { 0, 0, 0xFD, 0xE8 }, (ushort)65000)]
        [InlineData(CopDataType.UDINT, new byte[] { 0x00, 0xBC, 0x61, 0x4E }, 12345678u)]
        [InlineData(CopDataType.REAL, new byte[] { 0x00, 0x00, 0xAC, 0x41 }, 21.5f)]
        [InlineData(CopDataType.V_CHARARRAY, new byte[] { (byte)'A', 0, 0, 0 }, 'A')]
        public void ValueReplyParsesPerWireType(CopDataType type, byte[] value, object expected)
        {
            // Reply data is the 4-byte index, the 4-byte value and the type code. For INT, FF 38
            // reads big-endian as -200. For REAL, 00 00 AC 41 is expected little-endian as
            // 0x41AC0000 = 21.5f.
            var reply = Frame(CopCommand.ValueGetByIndex, new byte[] { 0, 0, 0, 5 }.Concat(value).Concat(new[] { (byte)type }).ToArray());

            var req = new ReqValue(5).Send<ReqValue>(new ReplyLink(reply));

            Assert.True(req.Success);
            // Assert.Equal on objects also compares runtime types, so each case checks that the
            // parser returns the matching CLR type, such as byte for USINT and char for
            // V_CHARARRAY.
            Assert.Equal(expected, req.Value);
        }

        [Theory]
        [InlineData("08 00 00 09 00 00 C9 C1 09", true)]   // plain ack
        [InlineData("08 00 00 09 00 00 C9 C2 09", false)]  // ack with a corrupted CRC
        [InlineData("08 00 00 09 00 08 07 01 09", false)]  // error NotFound
        public void CopReplyFailsOnBadCrcOrErrorCode(string reply, bool success)
        {
            // The first two replies differ only in their last CRC byte, so in those two cases
            // Success depends on the CRC check alone.
            Assert.Equal(success, new ReqFileSelect("EVENTLOG01.BIN").Send(new ReplyLink(reply)).Success);
        }

        [Theory]
        [InlineData("01 04 02 00 2A 38 EF", true)]
        [InlineData("01 04 02 00 2A 38 EE", false)]
        public void ModbusReplyFailsOnBadCrc(string reply, bool success)
        {
            // The reply carries byte count 02 and value 00 2A, which must read as the ushort 42.
            // With the last CRC byte changed, Value stays null.
            var req = new ReqReadRegisterSC(4010, MopRegisterType.InputRegister, MopDataType.uint16).Send<ReqReadRegisterSC>(new ReplyLink(reply), false);

            Assert.Equal(success, req.Success);
            Assert.Equal(success ? (object)(ushort)42 : null, req.Value);
        }

        [Fact]
        public void CrcsMatchKnownCheckValues()
        {
            // CopCRC leaves out the two CRC slots before the last byte, so "123456789" goes in around them.
            Assert.Equal(0x6F91, CopCRC.computeChecksum(Encoding.ASCII.GetBytes("12345678..9")));
            // CRC-16/MODBUS 0x4B37, returned with its bytes swapped for writing high byte first.
            Assert.Equal(0x374B, MopCRC.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            // CRC-32 as the STM32 unit computes it over the little-endian word 0x12345678.
            Assert.Equal(0xDF8A8A2Bu, MopCRC.NorvirenComputeChecksum32(new byte[] { 0x78, 0x56, 0x34, 0x12 }));
        }
    }
}
