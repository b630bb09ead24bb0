using System.IO.Ports;

namespace Prilatix.SOLLELIN {
    /// <summary>
    /// Line settings for one serial port, as SollelinConnection.Open hands them to SerialPortIo.
    /// </summary>
    public class SerialPortConfig {
        /// <summary>
        /// Set only through the constructor, so a config cannot change after SerialPortIo has taken
        /// it.
        /// </summary>
        public string PortName { get; private set; }
        public int BaudRate { get; private set; }
        public int DataBits { get; private set; }
        public StopBits StopBits { get; private set; }
        public Parity Parity { get; private set; }
        public bool DtrEnable { get; private set; }
        public bool RtsEnable { get; private set; }

        /// <summary>
        /// Outside Windows only PortName is used. Baud rate, framing and the DTR and RTS lines
        /// apply only to the SerialPort on Windows.
        /// </summary>
        public SerialPortConfig(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity, bool dtrEnable, bool rtsEnable) {
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.DataBits = dataBits;
            this.StopBits = stopBits;
            this.Parity = parity;
            this.DtrEnable = dtrEnable;
            this.RtsEnable = rtsEnable;
        }
    }
}
