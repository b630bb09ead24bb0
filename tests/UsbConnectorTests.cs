/*
 * Checks that UsbDeviceFromWmciOutputLine accepts a line that has the vendor's VID and a COM name,
 * and rejects other lines.
 */
using Prilatix.USB;
using Xunit;

namespace Prilatix.Tests
{
    public class UsbConnectorTests
    {
        [Fact]
        public void WmicLineOfTheVendorGivesAUsbDevice()
        {
            // From (COM12) the parser takes port 12 and the name COM12, and product ID 5302 maps
            // to SmallCapacity.
            string line = "USB Serial Device (COM12)  USB\\VID_1F8B&PID_5302\\0001";

            Assert.True(UsbConnector.UsbDeviceFromWmciOutputLine(line, out UsbDevice device));
            Assert.Equal(12, device.ComPort);
            Assert.Equal("COM12", device.PortName);
            Assert.Equal(PrilatixDeviceID.SmallCapacity, device.UsbDeviceId);
        }

        /// <summary>
        /// The first line has another VID, and the second has the vendor's VID but no COM name.
        /// Both must give false and a null device.
        /// </summary>
        [Theory]
        [InlineData("USB Serial Device (COM3)  USB\\VID_0403&PID_6001\\A1")]
        [InlineData("USB Input Device  USB\\VID_1F8B&PID_5202\\0001")]
        public void OtherVendorOrNoComNameGivesFalse(string line)
        {
            Assert.False(UsbConnector.UsbDeviceFromWmciOutputLine(line, out UsbDevice device));
            Assert.Null(device);
        }
    }
}
