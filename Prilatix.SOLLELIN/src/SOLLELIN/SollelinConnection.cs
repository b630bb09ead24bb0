using Microsoft.Win32;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.Cooling.CommisioningProtocol.Requests;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.SuspendDelay;
using Prilatix.USB;
using System;
using System.IO.Ports;
using System.Threading;
using System.Timers;

namespace Prilatix.SOLLELIN {
    public class SollelinConnection:IConnection {
        #region Constats

        /// <summary>
        /// Pause in milliseconds before reopening the port after resume, giving the USB serial
        /// device time to come back.
        /// </summary>
        private const int SleepAroundOpenCloseInMs = 3000;

        #endregion

        #region Static fields

        /// <summary>
        /// Receive buffer size, and the step by which the buffer grows in DataReceivedHandler.
        /// </summary>
        private static int BUFFER_LENGTH = 2048;
        /// <summary>
        /// Port, buffers, lock and wait handle are static, so every SollelinConnection instance shares
        /// a single port and a single receive buffer.
        /// </summary>
        private static System.IO.Ports.SerialPort port;
        private static object _sendLock = new object();
        private static SerialPortIo portIo;
        private static byte[] readbuff = new byte[BUFFER_LENGTH];
        private static int pointer = 0;
        private static ManualResetEvent mre = new ManualResetEvent(false);
        /// <summary>
        /// Each new instance replaces this lock object.
        /// </summary>
        private static object _portOpenCloseLock;
        private static SollelinConnection _sInstance;
        #endregion

        #region Private Fields

        private SerialPortConfig portConfig;
        private bool _forcedClose;
        private volatile bool _checkIsTimeoutOver;
        private bool _isSupending;
        private bool _busy;
        /// <summary>
        /// Fires once, 500 ms after being started. CheckIsTimeoutOver restarts it each time the
        /// device is still offline.
        /// </summary>
        private System.Timers.Timer _checkTimeoutTimer = new System.Timers.Timer(500) { AutoReset = false, Enabled = false };

        private ConnectionState _connectionState;
        #endregion

        #region Properties

        public string Name {
            get {
                return this.Device.PortName;
            }
        }

        public string Descrition {
            get {
                return this.Device.PortDescription;
            }
        }

        public UsbDevice Device {
            get;
            private set;
        }

        public bool AcceptTimeout {
            get;
            set;
        }

        public bool DoRetry {
            get;
            set;
        }

        public ConnectionState ConnectionState {
            get {
                return this._connectionState;
            }
            set {
                this._connectionState = value;
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Only the newest instance (_sInstance) handles PowerModeChanged: the handler of the one
        /// before is taken off, so the shared port is closed and reopened once on suspend and resume.
        /// </summary>
        private SollelinConnection(UsbDevice usbDevice) {
            this.AcceptTimeout = false;
            this.DoRetry = true;
            this.Device = usbDevice;
            this._checkTimeoutTimer.Elapsed += CheckIsTimeoutOver;
            _portOpenCloseLock = new object();
            if (_sInstance != null) {
                SystemEvents.PowerModeChanged -= _sInstance.SystemEvents_PowerModeChanged;
            }
            _sInstance = this;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }
        #endregion

        #region Static

        public static SollelinConnection GetSollelinConnection(UsbDevice device) {
            return new SollelinConnection(device);
        }

        #endregion

        #region Suspend and Resume

        ///<summary>
        /// Handels suspends and resumes
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e) {
            // On suspend, system sleep is held back until the port is closed. ForceClose comes
            // first so any Send in progress or newly started returns without using the port.
            if (e.Mode.Equals(PowerModes.Suspend)) {

                // Windows can report suspend twice; the second report is ignored while the first
                // is still being handled.
                if (this._isSupending) {
                    Logger.GetLogger(this, "Suspend").Debug("Second suspend triggered. " + e);
                    return;
                }
                this._isSupending = true;
                Logger.GetLogger(this, "Suspend").Debug("Delaying machine suspend for port closure.");

                Delayer.SuppressSuspend();
                this.ForceClose();
                this.Close();
                Logger.GetLogger(this, "Suspend").Debug("Port closed. Continue suspend operation.");
                Delayer.EnableSuspend();
                this._isSupending = false;

            } else if (e.Mode.Equals(PowerModes.Resume)) {
                Logger.GetLogger(this, "Suspend").Debug("Resuming.");
                // The force-close flag is cleared before Open, because Send refuses to work while
                // it is set.
                this.ResetForceClose();
                Thread.Sleep(SleepAroundOpenCloseInMs);
                this.Open();
                Logger.GetLogger(this, "Suspend").Debug("Resume complete.");
            } else if (e.Mode.Equals(PowerModes.StatusChange)) {
                Logger.GetLogger(this, "Suspend").Debug("Undefined power mode change triggered.");

                //On laptops when logged out while usb device communication it reports suspend  or cannonical suspend.
                if (!this._isSupending) {
                    return;
                }
                Logger.GetLogger(this, "Suspend").Debug("Suppressing powermode change. " + e);
                Delayer.SuppressSuspend();
                SpinWait.SpinUntil(() => !this._isSupending, 30000);
                Delayer.EnableSuspend();
                Logger.GetLogger(this, "Suspend").Debug("Re-enabling powermode change. " + e);
            }
        }
        #endregion

        #region Online Test

        /// <summary>
        /// Handlers for receiving the TimeOutEvent.
        /// </summary>
        public event EventHandler<System.EventArgs> ConnectionTimeoutHandler;

        /// <summary>
        /// Invokes the Event TimeoutHandler in a save context.
        /// </summary>
        public virtual void OnRaiseTimeout(System.EventArgs e) {
            // The timeout timer is started here so that the link is polled every 500 ms until the
            // device answers again.
            if (this.ConnectionTimeoutHandler != null) {
                this.ConnectionTimeoutHandler(this, System.EventArgs.Empty);
            }
            this._checkTimeoutTimer.Start();
        }

        /// <summary>
        /// checks whether communication to the cooling device is still possible by sending a ReqVarCount (BlueCom) or ReqReadRegisterSC (BE.Com.)
        /// updates the connection state and disables furthur resends via Send()
        /// </summary>
        /// <returns>true if communication is possible</returns>
        public bool IsOnline {
            get {
                // Sends a short probe suited to the device type, without retry. Unknown device ids
                // always count as offline.
                switch (Device.UsbDeviceId) {
                    case PrilatixDeviceID.BlueEPlus_Minichiller:
                        new ReqVarCount().Send<ReqVarCount>(this, false);
                        break;
                    case PrilatixDeviceID.SmallCapacity:
                        new ReqReadRegisterSC(4010, MopRegisterType.InputRegister, MopDataType.uint8, 1).Send<ReqReadRegisterSC>(this, false);
                        break;
                    default:
                        return false;
                }
                // The state is Timeout only if the probe failed: Send sets Timeout after all its
                // tries fail, and Receive ends up as Idle.
                if (this._connectionState == ConnectionState.Timeout) {
                    this.Close();
                    return false;
                } else {
                    this._checkTimeoutTimer.Stop();
                    return true;
                }
            }
        }

        /// <summary>
        /// _checkIsTimeoutOver lets the probe get past the Timeout block in Send. It is cleared
        /// right after, so normal requests stay blocked until a probe succeeds.
        /// </summary>
        private void CheckIsTimeoutOver( object sender, ElapsedEventArgs e ) {
            System.Timers.Timer t = sender as System.Timers.Timer;
            // Send is not allowed to raise the timeout again during the probe. The timer is
            // stopped first and started again only while the device stays offline.
            t.Stop();
            this._checkIsTimeoutOver = true;
            bool isOnline = this.IsOnline;
            this._checkIsTimeoutOver = false;
            if (!isOnline) {
                t.Start();
            }
        }

        #endregion

        #region Connectivity

        public void ForceClose() {
            this._forcedClose = true;
        }

        public void ResetForceClose() {
            this._forcedClose = false;
        }
        
        /// <summary>
        /// Returns the reply, a protocol object in the SupressLocal state after a forced close, or
        /// null after a timeout or any exception. All requests go through one lock, so only one
        /// request is on the wire at a time.
        /// </summary>
        public IProtocol Send( IProtocol cprotocol ) {
            if (this._forcedClose) {
                if (cprotocol is Mop) return new Mop { State = MopPState.SupressLocal };
                return new Cop { State = CopPState.SupressLocal };
            }

            Monitor.Enter(_sendLock);
            try {
                // While in Timeout, only the poller and callers that set AcceptTimeout may send;
                // anyone else gets an exception, and the catch below turns it into null.
                if (this._connectionState == ConnectionState.Timeout && !this.AcceptTimeout && !this._checkIsTimeoutOver)
                    throw new ProtocollException(ProtocollExcetionState.communicationTimeout);

                // With DoRetry set, a request is tried up to three times, closing and reopening
                // the port after each try that gets no reply.
                for (int i = 0; i < (this.DoRetry ? 3 : 1); i++) {
                    if (this._forcedClose) {
                        if (cprotocol is Cop) return new Cop { State = CopPState.SupressLocal };
                        if (cprotocol is Mop) return new Mop { State = MopPState.SupressLocal };
                    }

                    if (!this.Open()) break;

                    // The shared buffer is reset before writing so the reply read back is only the
                    // answer to this request.
                    pointer = 0;
                    readbuff = new byte[BUFFER_LENGTH];

                    // DataReceivedHandler treats bytes as a reply only while the state is Expect.
                    // State and wait handle are set before the write, as a unit may answer before
                    // the write returns.
                    this._connectionState = ConnectionState.Expect;
                    mre.Reset();

                    try {
                        portIo.Write(cprotocol.ByteArray, 0, cprotocol.ByteArray.Length);
                    } catch ( Exception ex ) {
                        Logger.GetLogger(this, "Send").Error("Failed to send request.", ex);
                        // A failed write is not retried at once; the loop still waits for a reply
                        // below, and the state is Request, so this try times out.
                        this._connectionState = ConnectionState.Request;
                        Thread.Sleep(1000);
                    }

                    //wait up to 2 seconds
                    mre.WaitOne(2000);

                    // Receive is set on the first chunk of data, so a reply may be returned
                    // here before all of it has arrived.
                    if (this._connectionState == ConnectionState.Receive) {
                        byte[] cprot;
                        cprot = new byte[pointer];
                        Array.Copy(readbuff, cprot, pointer);
                        this._connectionState = ConnectionState.Idle;
                        if (cprotocol is Cop) return new Cop(cprot);
                        if (cprotocol is Mop) return new Mop(cprot);
                    } else {
                        this.Close();
                    }
                }

                if (this._forcedClose) {
                    var cp = new Cop();
                    cp.State = CopPState.SupressLocal;
                    this.Close();
                    if (cprotocol is Mop) return new Mop { State = MopPState.SupressLocal };
                    return cp;
                }

                // After the last try fails, Timeout blocks normal sends. Unless timeouts are
                // accepted, listeners are told and the poller starts.
                this._connectionState = ConnectionState.Timeout;
                if (!this.AcceptTimeout) {
                    this.OnRaiseTimeout(EventArgs.Empty);
                }
                return null;
            } catch {
                return null;
            } finally {
                Monitor.Exit(_sendLock);
            }
        }

        /// <summary>
        /// Opens the serial port connection.
        /// </summary>
        /// <returns>True if successful, otherwise false</returns>
        public bool Open() {
            try {
                #region Check port object

                //In case of a resume operation it is needed to recreate the portIO object.
                //Therefore a check for nullity is needed.
                if (portIo != null && portIo.IsOpen) return true;

                // Only opens if Windows still lists the port name, for example after the USB
                // device was unplugged.
                if (!Array.Exists(SerialPortIo.GetPortNames(), (string s) => s.Equals(this.Device.PortName)))
                    return false;

                #endregion

                // The link is fixed at 115200 baud, 8 data bits, no parity, one stop bit.
                this.portConfig = new SerialPortConfig(this.Device.PortName, 115200, 8, StopBits.One, Parity.None, false, false);

                portIo = new SerialPortIo(this.portConfig);
                // Only Closed moves to Idle, so a Timeout state lasts through a reopen.
                if (this._connectionState == ConnectionState.Closed) this._connectionState = ConnectionState.Idle;
                this.ReceiveHandler = new SerialDataReceivedEventHandler(this.DataReceivedHandler);
                this._errorHandler = new SerialErrorReceivedEventHandler(this.ErrorReceivedHandler);
                portIo.SerialDataReceived += this.ReceiveHandler;
                portIo.SerialErrorReceived += this._errorHandler;
            }
            catch ( Exception ex) {
                Logger.GetLogger(this, "Open").Error("Could not open port", ex);
                this._connectionState = ConnectionState.Timeout;
                this.Close();
                return false;
            }
            
            return true;
        }

        SerialErrorReceivedEventHandler _errorHandler;
        private void ErrorReceivedHandler(object sender, SerialErrorReceivedEventArgs e) {
            Logger.GetLogger(this, "ErrorReceivedHandler").ErrorFormat("Error on serial data received {0}", e.EventType);
        }
        System.IO.Ports.SerialDataReceivedEventHandler ReceiveHandler;

        /// <summary>
        /// Closes serial port connection if port is open.
        /// </summary>
        public void Close() {
            // Stopping the timer here means an explicit Close also stops polling, including the
            // Close that IsOnline does after a failed probe.
            this._checkTimeoutTimer.Stop();
            // Close can be called more than once; if the port is already closed, the state is just
            // set to Closed.
            if (portIo == null || !portIo.IsOpen) {
                this._connectionState = ConnectionState.Closed;
                return;
            }

            using (portIo) {
                try {
                    portIo.SerialDataReceived -= this.ReceiveHandler;
                    portIo.SerialErrorReceived -= this._errorHandler;
                    portIo.Dispose();
                } catch (ObjectDisposedException ex) {
                    Logger.GetLogger(this, "Close").Error("Error while closeing connection", ex);
                } catch (System.IO.IOException ex) {
                    Logger.GetLogger(this, "Close").Error("Error while closeing connection", ex);
                } finally {
                    portIo = null;
                    Logger.GetLogger(this, "Close").Debug("Close.finally port nulled");
                    // After closing an open port the state is Idle rather than Closed, which also
                    // clears Timeout.
                    this.ConnectionState = ConnectionState.Idle;
                    Logger.GetLogger(this, "Close").Debug("Close.finally ConnnectionState idle");
                }
            }
        }
        
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e) {
            // Any data arriving after a send counts as the start of the reply.
            if (this._connectionState == ConnectionState.Expect) {
                this._connectionState = ConnectionState.Receive;
            }

            // A Close on another thread may null the shared port meanwhile; the sender stays usable.
            SerialPortIo io = (SerialPortIo)sender;
            try {
                if (!io.IsOpen) return;
                int toRead = io.BytesToRead;
                // The buffer grows by one BUFFER_LENGTH step only. A chunk larger than that step
                // overflows, and the IndexOutOfRangeException catch below logs it.
                if (readbuff.Length < pointer + toRead) {
                    byte[] tmp = new byte[readbuff.Length + BUFFER_LENGTH];
                    readbuff.CopyTo(tmp, 0);
                    readbuff = tmp;
                }

                toRead = io.Read(readbuff, pointer, toRead);
                pointer += toRead;

                if (pointer <= 0) return;

                // For device 0x5202, the wait ends once the last byte is 0x09 and the length field
                // at offset 2 equals the byte count so far. For 0x5302 it ends on any data.
                if (readbuff[pointer - 1] == Cop.ETX && Cop.ParseInt(readbuff, 2) == pointer && this.Device.UsbDeviceId == PrilatixDeviceID.BlueEPlus_Minichiller) {
                    mre.Set();
                } else if (this.Device.UsbDeviceId == PrilatixDeviceID.SmallCapacity) {
                    mre.Set();
                }
            } catch (System.IndexOutOfRangeException ex) {
                Logger.GetLogger(this, "DataReceive").DebugFormat("Error in DataReceivedHandler. There were {0} Bytes to read from buffer." +
                    "Readbuffer length was {1}.Connection buffer length was {2}.Connection state was {3}Error: {4}",
                    io.BytesToRead, readbuff.Length, BUFFER_LENGTH, this._connectionState, ex.Message);
            } catch (System.InvalidOperationException ex) {
                Logger.GetLogger(this, "DataReceive").DebugFormat("Error in DataReceivedHandler. There were {0} Bytes to read from buffer." +
                    "Readbuffer length was {1}.Connection buffer length was {2}.Connection state was {3}Error: {4}",
                    io.BytesToRead, readbuff.Length, BUFFER_LENGTH, this._connectionState, ex.Message);
            }
        }

        #endregion

        #region Overrides

        public override string ToString() {
            return this.Device.PortDescription;
        }
        #endregion
    }
    public class SollelinConnectionEventArgs:EventArgs {

        public IConnection Connection { get; set; }
    }

    public class SollelinMultiConnectionEventArgs:EventArgs {

        public System.Collections.Generic.List<IConnection> Connections { get; set; }
    }
}
