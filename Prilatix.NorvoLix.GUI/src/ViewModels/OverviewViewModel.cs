/*
 * Builds the text shown on a device overview page from the selected device held by the base view
 * model. The count properties turn alarm, maintenance and firmware-update counts into localized
 * sentences. Temperature converts and rounds the device reading for the device's own unit.
 * ResetPage loads per-device static information from an XML file named after the article number,
 * or falls back to an empty object, and StaticDeviceInformation then exposes it.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
  public class OverviewViewModel : NorvoLixViewModelBase
  {
    private StaticDeviceInformation _staticDeviceInformation;

    /// <summary>
    /// Builds a fresh one-item list on every read, so the menu entry points at the base class's
    /// current RefreshCommand.
    /// </summary>
    public override List<ContentMenuItem> Actions
    {
      get => new List<ContentMenuItem>()
            {
              new ContentMenuItem()
              {
                Command = this.RefreshCommand,
                Content = "",
                Icon = "Icon.Synchronize",
              },
            };
    }

    public string AlarmMessage
    {
      get
      {
        // Zero and one get their own resource strings. Every other value, including a negative
        // count, goes through the format string with the count filled in, so 3 gives the
        // multi-alarm text showing 3.
        switch (this.SelectedDevice.AlarmCount)
        {
          case 1: return Language.Resources.overview_1alarm;
          case 0: return Language.Resources.overview_noalarms;
          default: return string.Format(Language.Resources.overview_multialarm, this.SelectedDevice.AlarmCount);
        }
      }
    }

    public string MaintenanceMessage
    {
      get
      {
        switch (this.SelectedDevice.MaintenanceCount)
        {
          case 1: return Language.Resources.overview_1maintenance;
          case 0: return Language.Resources.overview_nomaintenance;
          default: return string.Format(Language.Resources.overview_multimaintanance, this.SelectedDevice.MaintenanceCount);
        }
      }
    }

    public string FWMessage
    {
      get
      {
        switch (this.SelectedDevice.FirmwareUpdateCount)
        {
          case 1: return Language.Resources.overview_1fwupdate;
          case 0: return Language.Resources.overview_nofwupdate;
          default: return string.Format(Language.Resources.overview_multifwupdate, this.SelectedDevice.FirmwareUpdateCount);
        }
      }
    }

    public TemperatureUnit TemperatureUnit => this.SelectedDevice.Device.TempUnit;

    public string Temperature
    {
      get
      {
        // Any unit other than Celsius gets the Fahrenheit label.
        string tempUni = this.TemperatureUnit == TemperatureUnit.Celsius ? Language.Resources.temperatureUnitString_Celsius
            : Language.Resources.tempertureUnitString_Fahrenheit;
        // Rounds the translated value to a whole number with midpoints away from zero, so 21.5
        // becomes 22 and -21.5 becomes -22, then appends the unit name.
        return string.Format("{0} {1}", Math.Round(TemperatureTranslator.TranslateTemperature(
            this.TemperatureUnit, this.SelectedDevice.Device.Temperature, false), 0, MidpointRounding.AwayFromZero), tempUni);
      }
    }

    public bool EerVisibility
    {
      get
      {
        // These visibility flags return a constant false, so anything bound to them stays hidden.
        return false;
      }
    }

    public bool SeerVisibility
    {
      get
      {
        return false;
      }
    }

    public bool SeerNoteVisibility
    {
      get
      {
        return false;
      }
    }

    public bool FastAnalysisVisiblility
    {
      get
      {
        return false;
      }
    }

    public override void ResetPage()
    {
      try
      {
        // The path is relative, so it resolves against the process's current directory; an article
        // number of X1 gives DeviceInformations/Device_X1.rml.
        string path1 = "DeviceInformations/Device_" + this.SelectedDevice.ArtcileNo + ".rml";
        if (System.IO.File.Exists(path1))
        {
          using (System.IO.StreamReader streamReader = new System.IO.StreamReader(path1))
          {
            this._staticDeviceInformation = (StaticDeviceInformation) new XmlSerializer(typeof (StaticDeviceInformation)).Deserialize(streamReader);
          }
        }
        else
        {
          // A missing file is not an error; it clears out data kept from the previous device.
          this._staticDeviceInformation = new StaticDeviceInformation();
        }
      }
      catch (Exception ex)
      {
        // Any failure, including a malformed file or a null SelectedDevice, is logged and replaced
        // with an empty instance, so the field is not left null by this method.
        Logger.GetLogger(this, "DeviceInformations").Error("Could not load static device informations", ex);
        this._staticDeviceInformation = new StaticDeviceInformation();
      }
    }

    public StaticDeviceInformation StaticDeviceInformation
    {
      get => this._staticDeviceInformation;
      set => this._staticDeviceInformation = value;
    }
  }
}
