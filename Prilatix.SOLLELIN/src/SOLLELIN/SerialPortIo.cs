using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Prilatix.SOLLELIN {
    /// <summary>
    /// An open serial port. The constructor opens it; Dispose closes it. A thread of its own reads
    /// the port into a receive buffer and raises SerialDataReceived after each chunk, so the
    /// handler takes BytesToRead bytes with Read. On Windows the port is a SerialPort; elsewhere
    /// (Mono on Linux, where SerialPort can neither open a pseudo-terminal nor raise DataReceived)
    /// the port path is opened as a stream.
    /// </summary>
    public class SerialPortIo : IDisposable {
        /// <summary>
        /// How long one wait for data lasts before the read thread checks again whether the port
        /// was closed.
        /// </summary>
        private const int ReadWaitInMs = 100;

        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly SerialPort _port;
        private readonly FileStream _stream;
        // Writes go through a stream of their own: a FileStream that one thread reads while
        // another writes can hand the same bytes to the reader twice.
        private readonly FileStream _output;
        private readonly Thread _readThread;
        private readonly Queue<byte> _received = new Queue<byte>();
        private volatile bool _disposed;

        public event SerialDataReceivedEventHandler SerialDataReceived;
        public event SerialErrorReceivedEventHandler SerialErrorReceived;

        public SerialPortIo(SerialPortConfig config) {
            if (IsWindows) {
                this._port = new SerialPort(config.PortName, config.BaudRate, config.Parity, config.DataBits, config.StopBits) {
                    Handshake = Handshake.None,
                    DtrEnable = config.DtrEnable,
                    RtsEnable = config.RtsEnable,
                    ReadTimeout = ReadWaitInMs
                };
                this._port.ErrorReceived += (sender, e) => this.SerialErrorReceived?.Invoke(this, e);
                this._port.Open();
            } else {
                this._stream = new FileStream(config.PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                this._output = new FileStream(config.PortName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            }

            this._readThread = new Thread(this.ReadLoop) { IsBackground = true, Name = "SerialPortIo " + config.PortName };
            this._readThread.Start();
        }

        /// <summary>
        /// The serial ports of this machine. Outside Windows the pseudo-terminals under /dev/pts
        /// count as ports too, so a port is named by its /dev/pts/N path, not by a link to it.
        /// </summary>
        public static string[] GetPortNames() {
            var names = SerialPort.GetPortNames();
            if (IsWindows || !Directory.Exists("/dev/pts")) return names;
            var ptys = Directory.GetFiles("/dev/pts").Where(p => Path.GetFileName(p).All(char.IsDigit));
            return names.Concat(ptys).ToArray();
        }

        public bool IsOpen {
            get { return !this._disposed && (this._port == null || this._port.IsOpen); }
        }

        /// <summary>
        /// Bytes received and not yet taken with Read.
        /// </summary>
        public int BytesToRead {
            get {
                lock (this._received) {
                    return this._received.Count;
                }
            }
        }

        public void Write(byte[] buffer, int offset, int count) {
            if (this._disposed) throw new ObjectDisposedException(nameof(SerialPortIo));
            if (this._port != null) {
                this._port.Write(buffer, offset, count);
            } else {
                this._output.Write(buffer, offset, count);
                this._output.Flush();
            }
        }

        /// <summary>
        /// Takes up to count received bytes; returns how many were taken.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) {
            lock (this._received) {
                int n = Math.Min(count, this._received.Count);
                for (int i = 0; i < n; i++) {
                    buffer[offset + i] = this._received.Dequeue();
                }
                return n;
            }
        }

        private void ReadLoop() {
            // One chunk is at most 2048 bytes, the step by which SollelinConnection grows its
            // receive buffer.
            var chunk = new byte[2048];
            // SerialDataReceivedEventArgs has no public constructor.
            var args = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
            while (!this._disposed) {
                int n;
                try {
                    if (this._port != null) {
                        try {
                            n = this._port.Read(chunk, 0, chunk.Length);
                        } catch (TimeoutException) {
                            continue;
                        }
                    } else {
                        // The wait is bounded so that a closed port ends the thread before it
                        // could take bytes meant for the next SerialPortIo on the same path.
                        if (!this.WaitForData(ReadWaitInMs)) continue;
                        n = this._stream.Read(chunk, 0, chunk.Length);
                    }
                } catch (Exception) {
                    break;
                }
                if (n <= 0) break;
                if (this._disposed) break;

                lock (this._received) {
                    for (int i = 0; i < n; i++) {
                        this._received.Enqueue(chunk[i]);
                    }
                }
                this.SerialDataReceived?.Invoke(this, args);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd {
            public int fd;
            public short events;
            public short revents;
        }

        private const short POLLIN = 0x0001;

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, uint nfds, int timeout);

        /// <summary>
        /// True when the stream has bytes to read (or reached an end or error, which the read then
        /// reports), false when the wait ran out.
        /// </summary>
        private bool WaitForData(int timeoutInMs) {
            var fds = new[] { new PollFd { fd = (int)this._stream.SafeFileHandle.DangerousGetHandle(), events = POLLIN } };
            return poll(fds, 1, timeoutInMs) > 0;
        }

        /// <summary>
        /// Stops the read thread and closes the port; further calls do nothing.
        /// </summary>
        public void Dispose() {
            if (this._disposed) return;
            this._disposed = true;
            if (Thread.CurrentThread != this._readThread) {
                this._readThread.Join(5 * ReadWaitInMs);
            }
            if (this._port != null) {
                this._port.Close();
            } else {
                this._stream.Dispose();
                this._output.Dispose();
            }
        }
    }
}
