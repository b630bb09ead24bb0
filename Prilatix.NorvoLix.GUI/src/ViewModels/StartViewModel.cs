/*
 * Runs device discovery for the start page and lets the user pick and connect to a found device.
 * ResetPage switches to USB and starts a background thread running Discover, which repeats at the
 * configured interval while that interval is above zero. LeavePage and ConnectCommand stop it by
 * zeroing the interval and aborting the thread. Discover runs its scans one at a time through a
 * lock and publishes the found devices through DeviceList. ConnectCommand raises
 * SelectedDeviceChanged with the new device, the previous device and the mode, and Pin checks a
 * two-digit PIN against the selected device.
 */
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
  public class StartViewModel : NorvoLixViewModelBase
  {
    private const int DiscoveryIntervalOff = 0;
    private const int MaxDiscoveryIntervalInSeconds = 300;
    private readonly object _discoverLock = new object();
    private Thread _discoveryThread;
    private CommunicationMode _oldComMode;
    private int _userDiscoveryIntervalInSeconds;
    private int _continuousDiscoveryIntervalInSeconds;
    private CommunicationMode _comMode;
    private IList<CoolingDeviceItem> _deviceList;
    private string _pin;
    private ErrorStates _pinState;

    /// <summary>
    /// The DiscoveryInterval app setting sets the repeat period, and only 1 to 300 seconds are
    /// accepted. A value of 45 gives a 45-second loop, while 0, 600 or a non-number leave it off,
    /// so Discover runs a single pass.
    /// </summary>
    public StartViewModel()
    {
      _userDiscoveryIntervalInSeconds = DiscoveryIntervalOff;
      int configValue;
      if (ConfigurationManager.AppSettings["DiscoveryInterval"] != null
        && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["DiscoveryInterval"])
        && int.TryParse(ConfigurationManager.AppSettings["DiscoveryInterval"], out configValue))
      {
        _userDiscoveryIntervalInSeconds = configValue > 0 && configValue <= MaxDiscoveryIntervalInSeconds ? configValue
          : DiscoveryIntervalOff;
      }
    }

    public override void ResetPage()
    {
      Progress = true;
      CommunicationMode = CommunicationMode.USB;
      StartDeviceDiscovery();
    }

    private void StartDeviceDiscovery()
    {
      // Copied from the user setting on each start because StopDeviceDiscovery zeroes the working
      // interval.
      _continuousDiscoveryIntervalInSeconds = _userDiscoveryIntervalInSeconds;
      // Starts a new thread only when none is alive, so repeated page resets don't stack discovery
      // loops.
      if (_discoveryThread == null || !_discoveryThread.IsAlive)
      {
        _discoveryThread = new Thread(() => { this.Discover(); });
        _discoveryThread.IsBackground = true;
        _discoveryThread.Start();
      }
    }

    public override void LeavePage()
    {
      this.StopDeviceDiscovery();
      base.LeavePage();
    }

    private void StopDeviceDiscovery()
    {
      // Zeroing the interval also makes the loop end at its next condition check.
      _continuousDiscoveryIntervalInSeconds = DiscoveryIntervalOff;
      _discoveryThread.Abort();
      Progress = false;
    }

    public CommunicationMode CommunicationMode
    {
      get => _comMode;
      set 
      {
        _comMode = value;
        this.OnPropertyChanged("CommunicationMode");
      }
    }
    public IList<CoolingDeviceItem> DeviceList { 
      get => _deviceList; 
      set 
      {
        this._deviceList = value;
        this.OnPropertyChanged("DeviceList");
      } 
    }

    public bool LocalDataButtonVisibility => false;
    public string NoConnectionSelectedMessage => Language.Resources.startPage_noConnectionSelectedMsg;

    public ICommand ConnectCommand
    {
      get {
        return new RelayCommand(o =>
        {
          // The first selected item is taken if several are marked.
          if(this.DeviceList.Any(d=> d.IsSelected))
          {
            this.StopDeviceDiscovery();
            CoolingDeviceItem lastSelDevice = null;
            if (this.SelectedDevice != null)
            {
              lastSelDevice = this.SelectedDevice;
            }
            this.SelectedDevice = this._deviceList.First(d => d.IsSelected);
            this._eventAggregator.PublishEvent(new SelectedDeviceChanged 
            { 
              Device = this.SelectedDevice, 
              LastSelectedDevice = lastSelDevice, 
              Mode = this._comMode 
            });
          }
        }, p=> (this.DeviceList != null && this.DeviceList.Any(d => d.IsSelected)));
      }
    }

    public string Pin
    {
      get { return _pin; }
      set
      {
        _pin = value;
        // Fewer than two characters leaves the state Unknown, so a half-typed PIN shows no error.
        // "7" gives Unknown, "07" with a selected device is verified, and "123" or "ab" gives
        // Failure.
        if (string.IsNullOrEmpty(_pin) || _pin.Length < 2)
        {
          PinState = ErrorStates.Unknown;
        }
        else
        {
          int pin;
          if (!string.IsNullOrEmpty(_pin) && _pin.Length == 2 && int.TryParse(this.Pin, out pin)
            && this.DeviceList.Any(d => d.IsSelected))
          {
            var selDevice = this._deviceList.First(d => d.IsSelected);
            // The check runs synchronously inside the setter, against the serial number of the
            // first selected device.
            var verified = NorvoLixCommunicator.Instance.VerifyUserPin(selDevice.Device.SerialNumber, pin);
            this.PinState = verified ? ErrorStates.Ok : ErrorStates.Failure;
          }
          else
          {
            this.PinState = ErrorStates.Failure;
          }
        }
        this.OnPropertyChanged("Pin");
      }
    }

    public ErrorStates PinState
    {
      get { return _pinState; }
      set
      {
        _pinState = value;
        this.OnPropertyChanged("PinState");
      }
    }

    public ICommand DiscoverCommand
    {
      get
      {
        return new RelayCommand(o =>
        {
          // Progress acts as a busy flag, so a click during a pass starts no second thread. The
          // manual pass still loops if the continuous interval is above zero.
          if (!Progress)
          { 
            Progress = true;
            var t = new Thread(() =>
            {
              Discover();
            });
            t.IsBackground = true;
            t.Start();
          }
        }, null);
      }
    }

    public void Discover()
    {
      do
      {
        Progress = true;

        //switch to previously used connection mode if only local conenction has been selected
        //workaround to prevent local connection as the user would be stuck as soon local connection has been selected therefore
        //disabling the interface for discovery
        if (this.CommunicationMode == CommunicationMode.Offline)
        {
          // Restores the last non-Offline mode so this pass does not search with Offline.
          this.CommunicationMode = this._oldComMode;
        }
        else
        {
          this._oldComMode = this.CommunicationMode;
        }


        // In the designer the pass returns before any communication.
        if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
          return;
        }

        // TryEnter makes an overlapping call skip the scan instead of waiting, but it still sleeps
        // and loops afterwards.
        if (Monitor.TryEnter(_discoverLock))
        {
          try
          {
            // Clearing the list first empties the view while the scan runs.
            this.DeviceList = new List<CoolingDeviceItem>();
            var coolingDevices = NorvoLixCommunicator.Instance.Discover(CommunicationMode
              , false);
            var coolingDeviceItems = new List<CoolingDeviceItem>();
            foreach (var cooling in coolingDevices)
            {
              // Devices of any other type are dropped.
              switch (cooling)
              {
                case BlueEPlus _:
                  coolingDeviceItems.Add(new BlueEPlusItem() { Device = cooling });
                  break;
                case Minichiller _:
                  coolingDeviceItems.Add(new MinichillerItem() { Device = cooling });
                  break;
                case SmallCapacity _:
                  coolingDeviceItems.Add(new SmallCapacityItem() { Device = cooling });
                  break;
              }
            }

            // A single device with an article number is auto-selected, and Actions is raised again
            // so the connect command's state is checked again.
            if (coolingDeviceItems.Count == 1 && !string.IsNullOrWhiteSpace(coolingDeviceItems[0].ArtcileNo))
            {
              coolingDeviceItems[0].IsSelected = true;
              this.OnPropertyChanged("Actions");
            }
            else if (coolingDeviceItems.Count == 0)
            {
              // No devices found switches to Offline; the next pass swaps back to the previous mode.
              this.CommunicationMode = CommunicationMode.Offline;
            }

            // Items without an article number are not shown.
            this.DeviceList = coolingDeviceItems.Where(cdi => !string.IsNullOrWhiteSpace(cdi.ArtcileNo)).ToList();
          }
          finally
          {
            Monitor.Exit(_discoverLock);
            Progress = false;
          }
        }
        // With an interval of 0 the sleep returns at once and the loop ends.
        Thread.Sleep(TimeSpan.FromSeconds(_continuousDiscoveryIntervalInSeconds));
      } while (_continuousDiscoveryIntervalInSeconds > 0);
    }

    #region overrides
    public override List<ContentMenuItem> Actions
    {
      get
      {
        return new List<ContentMenuItem>()
            {
                new ContentMenuItem()
                {
                    Command = ConnectCommand,
                    Content = "",
                    Icon = "Icon.Connect",
                }
            };
      }
    }

    public override ImageBrush Background
    {
      get
      {
        // A new brush is built on every read, and the image is drawn at its natural size.
        return new ImageBrush(new BitmapImage(new Uri("Images\\Background.png", UriKind.Relative)))
        {
          Stretch = Stretch.None
        };
      }
    }
    #endregion // overrides
  }
}
