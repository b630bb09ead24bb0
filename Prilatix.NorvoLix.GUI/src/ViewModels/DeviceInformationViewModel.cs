/*
 * Shows information on the selected device: a background picture chosen by device kind, the
 * temperature setpoint in the device's unit, and static data read from an XML file per article
 * number. Live data comes from synchronizing DEVICE_INFORMATIONS on a background thread, both in
 * ResetPage and in the refresh command. The static data is read from disk on each ResetPage call.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class DeviceInformationViewModel : NorvoLixViewModelBase
    {

        public override ImageBrush Background
        {
            get
            {
                ImageBrush brush;
                // Chillers get an empty brush; they are checked before small-capacity devices, so
                // a device matching both gets no picture.
                if (SelectedDevice.IsChiller())
                {
                    brush = new ImageBrush();
                }else if (SelectedDevice.IsSmallCapacity())
                {
                    brush = new ImageBrush(new BitmapImage(new Uri(@"Images\SmallCapacity.png",UriKind.Relative)));
                    brush.Stretch = Stretch.Uniform;
                }
                else { 
                    brush = new ImageBrush(new BitmapImage(new Uri(@"Images\CoolingDevice.png", UriKind.Relative)));
                    brush.Stretch = Stretch.Uniform;
                }

                return brush;
            }
        }

        public TemperatureUnit TemperatureUnit
        {
            get{
                return SelectedDevice.Device.TempUnit;
            }
        }

        /// <summary>
        /// Uses the outlet setpoint under ExpulsionTemp regulation and the normal setpoint
        /// otherwise, converts it to the device unit and rounds to whole degrees with halves away
        /// from zero; for example, 21.5 becomes "22" followed by the unit string.
        /// </summary>
        public string TemperatureSetPoint
        {
            get
            {
                string tempUnitString = TemperatureUnit == TemperatureUnit.Celsius ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit;
                return string.Format("{0} {1}", Math.Round(SelectedDevice.RegulationMode == RegulationMode.ExpulsionTemp ?
                    TemperatureTranslator.TranslateTemperature(TemperatureUnit, SelectedDevice.Device.TemperatureOutletSetpoint, false) : 
                    TemperatureTranslator.TranslateTemperature(TemperatureUnit, SelectedDevice.Device.TemperatureSetpoint, false), 0, MidpointRounding.AwayFromZero), tempUnitString);
            }
        }

        public override List<ContentMenuItem> Actions
        {
            get 
            {
                var ret = new List<ContentMenuItem>();

                ret.Add(new ContentMenuItem() { Command = RefreshCommand, Icon = "Icon.Synchronize" });

                return ret; 
            }
        }

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    Progress = true;
                    Thread refreshThread = new Thread(new ThreadStart(() =>
                    {
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.DEVICE_INFORMATIONS);
                        // Progress is cleared before the notifications, so bindings refresh with
                        // the busy indicator already off.
                        Progress = false;
                        OnPropertyChanged(null);

                        SelectedDevice.OnPropertyChanged(null); 

                    }));
                    refreshThread.Start();
                }, (p) =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        public override void ResetPage()
        {

            try
            {
                // The synchronize thread is started without waiting for it, so the static file is
                // loaded while it runs.
                Thread refreshThread = new Thread(new ThreadStart(() =>
                {
                    NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.DEVICE_INFORMATIONS);

                }));
                refreshThread.Start();

                // The file is looked up by article number relative to the working directory. A
                // missing file or any read or parse error leaves an empty StaticDeviceInformation
                // instead of null.
                if (File.Exists("DeviceInformations/Device_" + SelectedDevice.ArtcileNo + ".rml"))
                    using (StreamReader reader = new StreamReader("DeviceInformations/Device_" + SelectedDevice.ArtcileNo + ".rml"))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(StaticDeviceInformation));
                        StaticDeviceInformation = (StaticDeviceInformation)serializer.Deserialize(reader);
                    }
                else
                    StaticDeviceInformation = new StaticDeviceInformation();

      

            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "DeviceInformations").Error("Could not load static device informations", ex);
                StaticDeviceInformation = new StaticDeviceInformation();

            }

           
        }

        /// <summary>
        /// A plain auto-property; setting it raises no change notification, so views see the new
        /// value only on the next page-wide notification.
        /// </summary>
        public StaticDeviceInformation StaticDeviceInformation { get; set; }

    }
}
