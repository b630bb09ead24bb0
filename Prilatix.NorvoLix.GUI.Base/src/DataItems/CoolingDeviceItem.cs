/*
 * An abstract view model wraps one CoolingDevice held in _device and turns its raw fields into
 * display strings, counts and wrapper lists for the GUI. Derived classes supply the charts,
 * datapoints, alarms and message and relay configuration. Only Device and IsSelected raise change
 * notifications; every other property reads _device afresh on each access. SubscribeLiveSeries and
 * ReleaseLiveSeries work as a pair: each subscription stores an undo action, and a release runs
 * all of them before new live series are built.
 */
namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  using Prilatix.Base.ExtendedContainer;
  using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
  using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
  using Prilatix.NorvoLix.GUI.Base.Util;
  using Prilatix.NorvoLix.Model.Devices;
  #endregion
  
  public abstract class CoolingDeviceItem : PropertyChangedSupport
  {
    protected const int MaxDeviceMessageConfigLength = 32;

    /// <summary>
    /// Nearly every property and method dereferences this without a null check, so it has to be set
    /// before any of them is read.
    /// </summary>
    protected Prilatix.NorvoLix.Model.Devices.CoolingDevice _device;

    private bool _isSelected;

    public abstract IDictionary<ChartSelectionItem, GraphSeries> Charts { get; }

    public abstract IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsCustomer
    {
      get;
    }

    public abstract IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsService
    {
      get;
    }
    public abstract Datapoint<double> GetDatapoint(ValueDefinition def);

    public abstract List<AlarmItem> GetDisplayAlarms();

    public virtual List<ToggleItem<DisplayLanguage>> AvailableLanguages { get; set; }

    public virtual List<ToggleItem<RegulationMode>> AvailableRegulationModes { get; set; }

    public virtual List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance { get; set; }

    public abstract MsgConfig[] MessageConfig { get; }

    public abstract AlarmRelayConfig[] RelayConfig { get; }

    public virtual CoolingDevice Device
    {
      get { return _device; }
      set
      {
        _device = value;
        OnPropertyChanged("Device");
      }
    }

    public abstract List<ValueDefinition> LiveMeasurementItems { get; set; }

    /// <summary>
    /// Holds one unsubscribe action per handler added since the last ReleaseLiveSeries call.
    /// </summary>
    private readonly List<Action> _liveSeriesReleases = new List<Action>();

    /// <summary>
    /// Subscribes a live series to the device and keeps the way back, so that the next build of
    /// the live charts releases the series it replaces.
    /// </summary>
    protected void SubscribeLiveSeries(Action<ValueDefinition> handler)
    {
      // The device is captured here so that the stored action detaches the handler from the device
      // it was attached to, even if Device has been replaced since then.
      var subscribedDevice = _device;
      subscribedDevice.ValueChanged += handler;
      _liveSeriesReleases.Add(() => { subscribedDevice.ValueChanged -= handler; });
    }

    protected void ReleaseLiveSeries()
    {
      // Clearing afterwards means a second call finds nothing to run and does not detach any
      // handler twice.
      foreach (Action release in _liveSeriesReleases) { release(); }
      _liveSeriesReleases.Clear();
    }

    public Version NorvoLixVersion => _device.NorvoLixVersion;

    public DateTime? FileTimeStamp
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(_device.FileTimeStampUtc))
        {
            // A stamp without an offset parses as an unspecified kind, and ToLocalTime treats that
            // as UTC. A string that cannot be parsed throws a FormatException and does not yield
            // null.
            return DateTime.Parse(_device.FileTimeStampUtc, CultureInfo.InvariantCulture).ToLocalTime();
        }

        return null;
      }
    }

    public bool IsOfflineData => _device.IsOfflineData;

    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      set
      {
        _isSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }

    public string Serial => _device.DeviceIdentCode;

    public string ArtcileNo => _device.ArticleNo;

    public string Name
    {
      get
      {
        if (!string.IsNullOrEmpty(_device.Name))
        {
          return _device.Name;
        }

        // A null or empty device name is shown as "...".
        return "...";
      }
    }

    public string ProductionDate
    {
      get
      {
        // DateTime.MinValue serves as "no date", shown as "-". Any other date is shown in the
        // current culture's short date form.
        if (_device.ProductionDate == DateTime.MinValue)
        {
          return "-";
        }
        return _device.ProductionDate.ToString("d", CultureInfo.CurrentCulture);
      }
    }

    public string SoftwareRelease => _device.DeviceApplicationVersion.ToString();

    public string HardwareRelease => _device.HardwareVersion.ToString();

    public string FirmwareRelease => _device.DeviceFirmwareVersion.ToString();

    public string SoftwareDisplayRelease => _device.DeviceSoftwareDisplayVersion.ToString();

    public string HardwareDisplayRelease => _device.HardwareDisplayVersion.ToString();

    public string FirmwareDisplayRelease => _device.DeviceFirmwareDisplayVersion.ToString();

    public abstract int FirmwareUpdateCount { get; }
    
    public RegulationMode RegulationMode => _device.RegulationMode;

    /// <summary>
    /// Each read builds a new list of new EventItem wrappers, so edits to the returned list do not
    /// persist. A null source gives an empty list.
    /// </summary>
    public List<EventItem> HistoryEvents =>
        _device.HistoryEvents == null ? new List<EventItem>() : _device.HistoryEvents.Select(e => new EventItem(e)).ToList();

    public virtual IList<AlarmItem> Alarms =>
        _device.Alarms == null ? new List<AlarmItem>() : _device.Alarms.Select(e => new AlarmItem(e)).ToList();

    public int MessageCount => _device.MessageCount;

    /// <summary>
    /// This counts only Service events, and AlarmCount counts only Alarm events, so events of other
    /// types appear in neither count.
    /// </summary>
    public int MaintenanceCount => _device.Alarms == null ? 0 : _device.Alarms.Count(a => a.Type == EventType.Service);

    public int AlarmCount => _device.Alarms == null ? 0 : _device.Alarms.Count(a => a.Type == EventType.Alarm);

    public SerializableDictionary<string, Datapoint<double>> Values => _device.Values;

    public string TotalCoolingCapacity => _device.TotalCoolingCapacity + " kW";

    public string Temperature => _device.Temperature + " °C";

    public string Utiliziation => _device.Utiliziation + " %";
    
    /// <summary>
    /// The value is rounded to two decimals and then formatted for the current culture, so 3.14159
    /// shows as "3.14", or "3,14" where the comma is the decimal separator.
    /// </summary>
    public string SEER => Math.Round(_device.SEER, 2).ToString(CultureInfo.CurrentCulture);

    public string EER => Math.Round(_device.EER, 2).ToString(CultureInfo.CurrentCulture);

    public string LastUpdate => _device.LastUpdate == DateTime.MinValue   ? "-" :  _device.LastUpdate.ToString("d", CultureInfo.CurrentCulture);
    
    public string LastMaintenance => _device.LastMaintenance == DateTime.MinValue  ? "-" : _device.LastMaintenance.ToString("d", CultureInfo.CurrentCulture);
    
    public string OperatingHours => _device.OperatingHours + " h";

    #region Methods

    /// <summary>
    /// This compares exact full type names, so a subclass of the checked type does not match. It
    /// throws if Device is null.
    /// </summary>
    public bool IsCoolingDevice()
    {
      return Device.GetType().FullName.Equals(typeof(BlueEPlus).FullName);
    }

    public bool IsChiller()
    {
      return Device.GetType().FullName.Equals(typeof(Minichiller).FullName);
    }

    public bool IsSmallCapacity()
    {
      return Device.GetType().FullName.Equals(typeof(SmallCapacity).FullName);
    }
    #endregion
  }
}
