/*
 * Backs a page that shows, edits and sends which device events switch each of two alarm relays,
 * together with the relay logic. The relay logic and the per-event config array are read lazily
 * from the selected device and cached in two fields. RefreshAlarmRelaisConfig clears those caches
 * and synchronizes the device, so the next reads pick up fresh data. The store command packs the
 * two relay flags of every config into bool arrays and sends them with the logic on a worker
 * thread, then reloads. Configs can also be loaded from or saved to an XML .arc file, and saving
 * can also export a parameter file.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Threading;
using System.IO;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class AlarmRelayViewModel : NorvoLixViewModelBase
    {
        #region Properties

        /// <summary>
        /// Null means not yet read from the device; RefreshAlarmRelaisConfig sets it back to null
        /// so the getter reloads it.
        /// </summary>
        private Prilatix.NorvoLix.Model.Devices.RelayLogic? _selectedRelayLogic;
        /// <summary>
        /// Null until AlarmRelayConfigs is first read or after a refresh; StoreCommand reads this
        /// field directly, so it relies on the getter having filled it.
        /// </summary>
        private Prilatix.NorvoLix.GUI.Base.Util.AlarmRelayConfig[] _alarmRelayConfig;
        public Prilatix.NorvoLix.Model.Devices.RelayLogic SelectedRelayLogic
        {
            get
            {
                // The device value is read only on first access, so a value set through the setter
                // is kept until the next refresh clears the field.
                if (_selectedRelayLogic == null)
                {
                    _selectedRelayLogic = SelectedDevice.Device.alarmRelayLogic;
                }
                // Falls back to NormallyClosed when the device reports no relay logic.
                return (Prilatix.NorvoLix.Model.Devices.RelayLogic)(_selectedRelayLogic ?? Prilatix.NorvoLix.Model.Devices.RelayLogic.NormallyClosed);
            }
            set
            {
                _selectedRelayLogic = value;
                OnPropertyChanged("SelectedRelayLogic");
            }
        }

        public Prilatix.NorvoLix.GUI.Base.Util.AlarmRelayConfig[] AlarmRelayConfigs
        {
            get
            {
                if (_alarmRelayConfig == null)
                {
                    // Filled lazily from SelectedDevice; the setter below stores a new array
                    // without raising a change notification.
                    _alarmRelayConfig = SelectedDevice.RelayConfig;
                }
                return _alarmRelayConfig;
            }
            set
            {
                _alarmRelayConfig = value;
            }
        }

        public bool isBlueEplusOrMinichiller
        {
            // True for cooling devices and for chillers alike.
            get { return SelectedDevice.IsCoolingDevice() || SelectedDevice.IsChiller(); }
        }

  
        #endregion

        #region Commands

        #region Actions

        public override List<ContentMenuItem> Actions
        {
            get
            {
                // A new list is built on every read, and each command getter also builds a new
                // RelayCommand on every access.
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem() { Command = RefreshCommand, Content = Resources.generic_refresh, Icon = "Icon.Synchronize" },
                    new ContentMenuItem() { Command = LoadArcsFromDiskCommand, Content = Resources.loadFromFile, Icon = "Icon.Folder" },
                    new ContentMenuItem() { Command = SaveArcsToDiskCommand, Content = Resources.saveToFile, Icon = "Icon.Save" },
                    new ContentMenuItem() { Command = StoreCommand, Content = Resources.sendToDevice, Icon = "Icon.UploadDevice" }
                };
            }
        }

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    // The synchronize inside RefreshAlarmRelaisConfig runs on its own thread
                    // instead of the thread that runs the command.
                    Thread refreshThread = new Thread(new ThreadStart(() =>
                    {
                        RefreshAlarmRelaisConfig();
                    }));
                    refreshThread.Start();
                }, (p) =>
                {
                    // Enabled only with a selected device, an open connection and no
                    // synchronization in progress; the load, save and store commands use the same
                    // rule.
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        public ICommand LoadArcsFromDiskCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    LoadAlarmRelayConfigsFromDisk();
                }, (p) =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        public ICommand SaveArcsToDiskCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    SaveAlarmRelayConfigToDisk();
                }, (p) =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    // Running is set and all bindings are notified before the worker starts, so
                    // the UI shows the transfer state at once.
                    Transfer = TransferState.Running;
                    OnPropertyChanged(null);
                    Thread transferEventConfigurationThread = new Thread(new ThreadStart(() =>
                    {
                        bool hasErrors = false;


                        // One slot per config, in the array's order; the first holds each
                        // EnableRelay1 flag, the second each EnableRelay2 flag.
                        bool [] tmpArr  = new bool[_alarmRelayConfig.Length];
                        bool [] tmpArr2 = new bool[_alarmRelayConfig.Length];

                        bool[] arrayForSavedData = new bool[128];
                        bool[] arrayForSavedData2 = new bool[128];

                        int nr = 0;
                        foreach (var conf in _alarmRelayConfig)
                        {
                            tmpArr[nr] = conf.EnableRelay1;
                            tmpArr2[nr] = conf.EnableRelay2;
                            nr++;
                        }
                        // Small-capacity devices get the per-config flags as they are; other
                        // devices get each flag array passed through
                        // AlarmRelayConfig.createEventGroup together with the configs.
                        if (SelectedDevice.IsSmallCapacity())
                        {
                            arrayForSavedData = tmpArr;
                            arrayForSavedData2 = tmpArr2;
                        }
                        else
                        {
                            arrayForSavedData = AlarmRelayConfig.createEventGroup(_alarmRelayConfig, tmpArr);
                            arrayForSavedData2 = AlarmRelayConfig.createEventGroup(_alarmRelayConfig, tmpArr2);
                        }

                        // Both calls write to the same hasErrors flag by reference; the logic sent
                        // is whatever the SelectedRelayLogic getter or setter last stored in the
                        // field.
                        NorvoLixCommunicator.Instance.SetAlarmRelayConfig(ref hasErrors, SelectedDevice.Device, arrayForSavedData, arrayForSavedData2);
                        NorvoLixCommunicator.Instance.SetAlarmRelayLogic(ref hasErrors, SelectedDevice.Device, (Prilatix.NorvoLix.Model.Devices.RelayLogic)_selectedRelayLogic);

                        // ResetPage synchronizes again and clears the caches, so the page and
                        // every config item then show what the device reports after the write.
                        ResetPage();
                        OnPropertyChanged(null);
                        foreach (var arc in AlarmRelayConfigs)
                        {
                            arc.OnPropertyChanged(null);
                        }
                        SelectedDevice.OnPropertyChanged(null);


                        // Transfer is set last, after the reload, so Success or Error appears only
                        // once the page shows device data again.
                        if (hasErrors)
                        {
                            Transfer = TransferState.Error;
                        }
                        else
                        {
                            Transfer = TransferState.Success;
                        }
                    }));
                    transferEventConfigurationThread.Start();
                }, (p) =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        #endregion

        private void SaveAlarmRelayConfigToDisk()
        {
            Transfer = TransferState.Running;
            IDialogService dialogServ = new DialogService();
            // The suggested file name is the article number and the device name joined by an
            // underscore.
            string result = dialogServ.GetSaveFileDialog(Resources.alarmRelayPage_saveFileDialogTitle, Resources.fileDialog_saveArcFilterText, NorvoLixViewModelBase._selectedDevice.ArtcileNo + "_" + NorvoLixViewModelBase._selectedDevice.Name);

            // A null or empty path is treated as a cancelled dialog, and the state goes back to
            // None.
            if (string.IsNullOrEmpty(result))
            {
                Transfer = TransferState.None;
                return;
            }
            SaveAlarmRelayConfigToArcFile(result);

            try
            {
        
                if (dialogServ.GetYesNoDialog(Resources.confirm_parametersExportTitle, Resources.confirm_parametersExportMessage))
                {

                    // The .par path is the chosen path with .arc replaced, e.g. unit.arc becomes
                    // unit.par; chillers are checked first, and a device that is neither gets no
                    // parameter file.
                    if (SelectedDevice.IsChiller())
                        SaveMinichillerParametersToParFile(result.Replace(".arc", ".par"));
                    else if (SelectedDevice.IsCoolingDevice())
                        SaveCoolingDeviceParametersToParFile(result.Replace(".arc", ".par"));


                }
                Transfer = TransferState.Success;
            }
            catch(Exception ex)
            {
                Logger.GetLogger(this,"AlarmRelayViewModel").Error("Export of alarm relay configs (and parameters) failed.", ex);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Reads an XML-serialized AlarmRelayConfigDto and copies its relay logic and its relay
        /// flags into the page's current state; nothing reaches the device until StoreCommand runs.
        /// </summary>
        private void LoadAlarmRelayConfigsFromDisk()
        {
            Transfer = TransferState.Running;
            IDialogService dialogServ = new DialogService();
            string[] paths = dialogServ.GetOpenFileDialog(Resources.alarmRelayPage_openFileDialogTitle, Resources.fileDialog_saveArcFilterText);
            // Anything other than exactly one chosen file, including none, is treated as
            // cancelled.
            if (paths.Length != 1)
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                AlarmRelayConfigDto arcDto;
                XmlSerializer loadSerializer = new XmlSerializer(typeof(AlarmRelayConfigDto));
                using (FileStream fileToOpen = File.OpenRead(paths[0]))
                {
                    arcDto = (AlarmRelayConfigDto)loadSerializer.Deserialize(fileToOpen);
                }

                SelectedRelayLogic = arcDto.RelayLogic;

                // Configs are matched by Code: loaded entries with no matching code are ignored,
                // and current configs missing from the file keep their values.
                foreach (var loadedConfig in arcDto.RelayConfigs)
                {
                    AlarmRelayConfig existing = AlarmRelayConfigs.FirstOrDefault(arc => arc.Code.Equals(loadedConfig.Code));
                    if (existing != null)
                    {
                        existing.EnableRelay1 = loadedConfig.EnableRelay1;
                        existing.EnableRelay2 = loadedConfig.EnableRelay2;
                        // Each changed item raises its own notification, because the page-level
                        // notification does not reach the item's bindings.
                        existing.OnPropertyChanged(null);
                    }
                }

                Transfer = TransferState.Success;
            }
            catch(Exception ex)
            {
                Logger.GetLogger(this,"AlarmRelayViewModel").Error("Error while loading alarm relay configs from " + paths[0] + ". Error:", ex);
                Transfer = TransferState.Error;
            }
        }

        public override void ResetPage()
        {
            RefreshAlarmRelaisConfig();
        }

        /// <summary>
        /// Order matters: the caches are cleared before Synchronize, so the notifications that
        /// follow make both getters reload the refreshed device values.
        /// </summary>
        private void RefreshAlarmRelaisConfig()
        {
            Progress = true;
            _selectedRelayLogic = null;
            _alarmRelayConfig = null;
            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.SetAlarm);

            OnPropertyChanged(null);
            // This goes through the AlarmRelayConfigs getter, which refills the cleared cache
            // before the items are notified.
            foreach (var arc in AlarmRelayConfigs)
            {
                arc.OnPropertyChanged(null);
            }
            SelectedDevice.OnPropertyChanged(null);
            Progress = false;
        }

        #endregion
    }
}
