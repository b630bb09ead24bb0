/*
 * Finds attached USB devices whose vendor ID matches and whose device ID is one of two accepted
 * values, wraps each in a SollelinConnection and reports them to subscribers. A run works either
 * on the caller's thread (Discover and the Run methods) or on a background thread started by a
 * Start method. Each run clears Connections and calls Refresh, which closes old connections,
 * rescans UsbConnector and feeds its list through Add. Single runs raise SollelinConnected, and
 * the multi run raises SollelinMultiConnected. The static flags let StopDetection signal a run and
 * wait for it to end.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using System;
using System.Collections.Generic;
using System.Threading;


using Prilatix.USB;
using Prilatix.Cooling.CommisioningProtocol;

namespace Prilatix.SOLLELIN
{
  public class SollelinConnectionDetector
  {
    #region Member

    /// <summary>
    /// Set true when a run starts and false when it ends; StopDetection polls it to wait for the
    /// run to finish.
    /// </summary>
    private static bool IsDetectionRunning = false;
    /// <summary>
    /// Shared by all detection runs and reset to false only by StopDetection, so RunDetection
    /// leaves its loop without setting it when it finds a device.
    /// </summary>
    private static bool DoThreadCancel = false;
    /// <summary>
    /// Holds only the most recently started thread; each Start method overwrites it.
    /// </summary>
    private System.Threading.Thread detectorThread;

    #endregion

    #region Properties

		/// <summary>
		/// Filled by Refresh through Add; the property and every run treat index 0 as the chosen
		/// connection.
		/// </summary>
		public List<SollelinConnection> Connections = new List<SollelinConnection>();
    private static SollelinConnectionDetector _instance;
    /// <summary>
    /// Returns the first connection, or null when the list is empty; nothing else chooses among
    /// several.
    /// </summary>
    public SollelinConnection SelectedSollelinConnection
    {
      get 
      { 
        if(Connections.Count > 0)
        {
          return Connections[0];
        }
        return null;
      }
    }
    public bool IsConnectionAvailable {
      get{
        return SelectedSollelinConnection != null;
      }
    }
    private SollelinConnectionDetector() 
    {
    }
    /// <summary>
    /// Creates the one instance on first access; the constructor is private, so this is the only
    /// way to get one.
    /// </summary>
    public static SollelinConnectionDetector Instance
    {
      get {
        if (_instance == null) 
        {
          _instance = new SollelinConnectionDetector ();
        }
        return _instance;
      }
    }
    #endregion

    #region Methods


    /// <summary>
    /// Closes each existing connection before clearing the list, so afterwards the list holds only
    /// devices found in this scan.
    /// </summary>
    public void Refresh()
		{
			foreach (var conn in Connections)
			{
				conn.Close();
			}
			Connections.Clear();
			UsbConnector.Refresh();
			Add(UsbConnector.List);
		}


		public void Add(UsbDevice usbPort)
		{
			// Both accepted device IDs get the same handling; any other vendor or device ID is
			// logged as ignored and not added.
			if (usbPort.UsbVendorId == PrilatixVendorID.ID && usbPort.UsbDeviceId == PrilatixDeviceID.BlueEPlus_Minichiller)
			{
				SollelinConnection rc = SollelinConnection.GetSollelinConnection(usbPort);
				Connections.Add(rc);
				Console.WriteLine("New Connection: {0}", usbPort.PortDescription);
			}
			else if (usbPort.UsbVendorId == PrilatixVendorID.ID && usbPort.UsbDeviceId == PrilatixDeviceID.SmallCapacity)
			{
				Console.WriteLine(usbPort.GetHashCode());
				SollelinConnection rc = SollelinConnection.GetSollelinConnection(usbPort);
				Connections.Add(rc);
				Console.WriteLine("New Connection: {0}", usbPort.PortDescription);
			}
			else
            {
				Console.WriteLine("Ignore Connection: {0}", usbPort.PortDescription);
			}
		}

		public void Add(List<UsbDevice> usbPorts)
		{
			foreach(var usbPort in usbPorts)
			{
				this.Add(usbPort);
			}
		}

		/// <summary>
		/// Unlike the USB overload, this uses Contains to skip a connection already in the list.
		/// </summary>
		public void Add(SollelinConnection connection)
		{
			if(!this.Connections.Contains(connection))
			{
				this.Connections.Add(connection);
				Console.WriteLine("New connection added: {0}", connection.Name);
			}
		}

    public void RunDetection()
    {
      this.Connections.Clear();
      IsDetectionRunning = true;

			// Rescans once a second until a device is found or the cancel flag is set; the flag is
			// only checked between passes.
			while (!DoThreadCancel)
			{
				Refresh();
				//check if Port is available
				if (Connections.Count > 0)
				{
					//Fire Event
					SollelinConnectionEventArgs eventArgs = new SollelinConnectionEventArgs();
					// Only the first connection is reported, even when several devices were found.
					eventArgs.Connection = Connections[0];
                    OnSollelinConnected(eventArgs);
					//stop detecting
					break;
				}
				else
				{
					System.Console.WriteLine("Wait for connection of Sollelin");
					Thread.Sleep(1000);
				}
			}

      IsDetectionRunning = false;
    }

		public void RunSingleDetection()
		{
			this.Connections.Clear();
			IsDetectionRunning = true;

			// If a stop is pending, nothing is scanned and no event is raised.
			if (!DoThreadCancel)
			{
				Refresh();
				SollelinConnectionEventArgs eventArgs = new SollelinConnectionEventArgs();
				//check if Port is available
				if (Connections.Count > 0)
                {
                    //Fire Event
                    eventArgs.Connection = Connections[0];
				}
                // Unlike RunDetection, this raises the event even when nothing was found, with
                // Connection left unset, so handlers must check it.
                OnSollelinConnected(eventArgs);
			}

			IsDetectionRunning = false;
		}

		/// <summary>
		/// Scans once on the caller's thread and returns the first connection, or null if none was
		/// found or a stop was pending.
		/// </summary>
		public SollelinConnection Discover()
        {
						Logger.GetLogger(this, "Discover").Info("Start discovery...");
            this.Connections.Clear();

            IsDetectionRunning = true;
            if (!DoThreadCancel)
            {
                Refresh();
                
                if(Connections.Count > 0)
                {
	                Logger.GetLogger(this, "Discover").InfoFormat("Discovery finished, {0} connections found, {1} returned.", Connections.Count, Connections[0].Name);
	                // Cleared here as well, because the early return skips the reset below.
	                IsDetectionRunning = false;
	                //return first Connection
	                return Connections[0];
                }
            }
			IsDetectionRunning = false;

						Logger.GetLogger(this, "Discover").Info("Discovery finished, no connection found.");
			return null;
        }

		/// <summary>
		/// Does not check the cancel flag. It raises one event, carrying a copy of Connections or
		/// empty args when nothing was found.
		/// </summary>
		public void RunDetectionMulti()
		{
			this.Connections.Clear();
			IsDetectionRunning = true;
			Refresh();
			//check if Port is available
			if (Connections.Count > 0)
			{
				//Fire Event
				SollelinMultiConnectionEventArgs eventArgs = new SollelinMultiConnectionEventArgs();
				eventArgs.Connections = new List<IConnection>(Connections);
				OnSollelinConnected(eventArgs);
			}
			else
			{
				OnSollelinConnected(new SollelinMultiConnectionEventArgs());
			}
			IsDetectionRunning = false;
		}
     protected virtual void OnSollelinConnected(SollelinConnectionEventArgs e)
     {
         // Copying the delegate to a local means an unsubscribe between the null check and the
         // call cannot leave a null handler.
         EventHandler<SollelinConnectionEventArgs> handler = SollelinConnected;
         if(handler != null)
         {
             handler(this, e);
         }
        }

		protected virtual void OnSollelinConnected(SollelinMultiConnectionEventArgs e)
		{
            EventHandler<SollelinMultiConnectionEventArgs> handler = SollelinMultiConnected;
			if (handler != null)
			{
				handler(this, e);
			}
		}

        //Event for Connectionfound
        public event EventHandler<SollelinConnectionEventArgs> SollelinConnected;
        public event EventHandler<SollelinMultiConnectionEventArgs> SollelinMultiConnected;

    /// <summary>
    /// Polls every 100 ms until the active run clears IsDetectionRunning, then resets the flag so
    /// later runs are not cancelled.
    /// </summary>
    public void StopDetection()
    {
      //stop the detector Thread
      DoThreadCancel = true;

      while (IsDetectionRunning)
      {
        Thread.Sleep(100);
      }
      //reset the cancel bit
      DoThreadCancel = false;
    }

    public void StartDetection()
    {
      //create new Thread
      detectorThread = new Thread(new ThreadStart(this.RunDetection));
      // Copies the caller's cultures so the new thread formats text the same way.
      detectorThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      detectorThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
      detectorThread.Name = "SollelinConnectionFactory_DetectorThread";
      detectorThread.IsBackground = true;

      //start Thread
      detectorThread.Start();
    }

	/// <summary>
	/// Runs RunSingleDetection on a new background thread; the result arrives only through
	/// SollelinConnected.
	/// </summary>
	public void StartSingleDetection()
	{
		//create new Thread
		detectorThread = new Thread(new ThreadStart(this.RunSingleDetection));
		detectorThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
		detectorThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
		detectorThread.Name = "SollelinConnectionFactory_DetectorThread";
		detectorThread.IsBackground = true;

		//start Thread
		detectorThread.Start();
	}

    /// <summary>
    /// Runs RunDetectionMulti on a new background thread; the results arrive through
    /// SollelinMultiConnected.
    /// </summary>
    public void StartDetectionMulti()
		{
			//create new Thread
			detectorThread = new Thread(new ThreadStart(RunDetectionMulti));
			detectorThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			detectorThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			detectorThread.Name = "SollelinConnectionFactory_DetectorThreadMulti";
			detectorThread.IsBackground = true;

			//start Thread
			detectorThread.Start();
		}

    #endregion
    
  }
}
