/*
 * Holds one matched device: its COM port number and name, the caption text before the port, and
 * its vendor and product ids, all set once by the constructor.
 */
namespace Prilatix.USB
{
    public class UsbDevice
    {
        public string PortDescription;
        public int ComPort;
        public string PortName;
        public PrilatixVendorID UsbVendorId;
        public PrilatixDeviceID UsbDeviceId;

        public UsbDevice(int comPort, string portName, string portDescription, PrilatixVendorID usbVendorId, PrilatixDeviceID usbDeviceId)
        {
            this.PortDescription = portDescription;
            this.PortName = portName;
            this.ComPort = comPort;
            this.UsbVendorId = usbVendorId;
            this.UsbDeviceId = usbDeviceId;
        }
    }
}
