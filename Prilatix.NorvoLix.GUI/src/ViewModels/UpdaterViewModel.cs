/*
 * Drives the firmware archive page. It mirrors the communicator singleton's archive into
 * FirmwareList, shows release notes for the selected entry, and lets the user download, add or
 * remove archive files or start flashing the selected device. Refresh is the shared step after
 * each archive change: it syncs the list in place and checks new entries against the selected
 * device, while a device change rechecks every entry. Downloads and flashes run on new threads,
 * and download results are applied through the application dispatcher. The shared _downloadItem
 * caption carries the AvailableUpdates count and is rewritten after add, remove, download and
 * ResetPage.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.ViewModels.SubViewModels;
using Prilatix.SOLRIBEX.ContentMenuPanel;

using System.Globalization;
using Microsoft.Win32;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Language;
using System.Threading;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    internal class UpdaterViewModel : NorvoLixViewModelBase
    {
        #region members

        private ContentMenuItem _downloadItem;

        public delegate void DeleteUpdateFromArchive(string fileName);
        private FileListViewEntry _selectedFile;
        private string _releaseNotes;
        private RelayCommand _firmwarelistSelectionChangedCommand;
        private RelayCommand _viewLoadedCommand;
        private bool _isDownloadInProgress;

        private readonly NorvoLixCommunicator _communicator = NorvoLixCommunicator.Instance;
        private RelayCommand _downloadCommand;
        private RelayCommand _addCommand;
        private RelayCommand _removeCommand;
        private RelayCommand _reportsCommand;
        private RelayCommand _flashCommand;

        #endregion members

        #region constructor

        /// <summary>
        /// Builds _downloadItem once so that Actions hands out the same instance every time. Its
        /// caption is only a snapshot of AvailableUpdates, which is why later changes rewrite
        /// Content.
        /// </summary>
        public UpdaterViewModel()
        {
            _downloadItem = new ContentMenuItem
            {
                Command = DownloadCommand,
                Content = $"Download ({AvailableUpdates})",
                Icon = "Icon.Download"
            };

        }
        #endregion constructor

        #region properties

        public FileListViewEntry SelectedFile
        {
            get => _selectedFile;
            set { _selectedFile = value; OnPropertyChanged("SelectedFile"); }
        }

        public string ReleaseNotes
        {
            get => _releaseNotes;
            set { _releaseNotes = value;  OnPropertyChanged("ReleaseNotes"); }
        }


        public ObservableCollection<FileListViewEntry> FirmwareList { get; set; }

        public bool IsFirmware
        {
            // False when nothing is selected. It has no setter, so FirmwareListSelectionChanged
            // raises its change manually.
            get { return (SelectedFile != null) && (SelectedFile.File is RdFirmware); }
        }

        /// <summary>
        /// Formats the LAST_UPDATE resource with the communicator's last archive update; Download
        /// raises the change for it after a successful download.
        /// </summary>
        public string LastUpdateMsg => string.Format(Resources.LAST_UPDATE, _communicator.LastFirmwareArchiveUpdate);

        /// <summary>
        /// Uses the communicator's device-independent count when no device is selected, otherwise
        /// the selected device's own count.
        /// </summary>
        public int AvailableUpdates
        {
            get
            {
                if (SelectedDevice == null)
                    return _communicator.FirmwareUpdateCountWithoutDevice();

                return SelectedDevice.FirmwareUpdateCount;
            }
        }

        #endregion properties

        #region Commands

        public ICommand FirmwarelistSelectionChangedCommand
        {
            get
            {
                return _firmwarelistSelectionChangedCommand ?? (_firmwarelistSelectionChangedCommand = new RelayCommand(o =>
                {
                    FirmwareListSelectionChanged();
                }, o => true));
            }
        }

        /// <summary>
        /// Refresh on view load fills FirmwareList. Until then the list is null and the
        /// compatibility pass on a device change does nothing.
        /// </summary>
        public ICommand ViewLoadedCommand => _viewLoadedCommand ?? (_viewLoadedCommand = new RelayCommand(ViewLoaded));

        public bool IsDownloadInProgress
        {
            get => _isDownloadInProgress;
            private set { _isDownloadInProgress = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Runs Download on a new thread. While IsDownloadInProgress is true, Download, Add and
        /// Reports cannot execute, so a second download cannot start alongside the first.
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                return _downloadCommand ?? (_downloadCommand = new RelayCommand(o =>
                {
                    new Thread(() =>
                    {
                        Progress = true;
                        IsDownloadInProgress = true;

                        Download();

                        Progress = false;
                        IsDownloadInProgress = false;
                    }).Start();
                }, o => !IsDownloadInProgress));
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new RelayCommand(o =>
                {
                    // Offers only .tar files that match the three upgrade name patterns; AddFile
                    // runs only when the dialog returns true.
                    var dlg = new OpenFileDialog
                    {
                        DefaultExt = ".tar",
                        Filter = "Blue e+ Firmware|sollelin_upg*.tar;chiller_upg*.tar;scu_upg*.tar"
                    };

                    if (dlg.ShowDialog() == true)
                        AddFile(dlg.FileName);
                }, o => !IsDownloadInProgress));
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                return _removeCommand ?? (_removeCommand = new RelayCommand(o =>
                        {
                            // The entry arrives as the command parameter, not from SelectedFile; a
                            // null parameter does nothing.
                            var file = (FileListViewEntry)o;
                            if (file == null)
                                return;

                            _communicator.RemoveFirmwareFile(file.File.InfoDataFileName);
                            // Refreshing after removal by InfoDataFileName drops the entry from
                            // FirmwareList, because it no longer appears in AvailableFirmwares.
                            Refresh();

                            _downloadItem.Content = $"Download ({AvailableUpdates})";
                        },
                        o => true));
            }
        }

        public ICommand ReportsCommand
        {
            get
            {
                return _reportsCommand ?? (_reportsCommand = new RelayCommand(o =>
                    {
                        _eventAggregator.PublishEvent(new GotoPage { Page = NorvoLixPage.Report });
                    }, o => !IsDownloadInProgress));
            }
        }

        public ICommand FlashCommand
        {
            get
            {
                // Can execute only with a device and a selected file that is both compatible and
                // necessary. Executing switches to the UpdateRunning page and publishes IsUpdating
                // Start before the update thread starts.
                return _flashCommand ?? (_flashCommand = new RelayCommand(o =>
                {
                    _eventAggregator.PublishEvent(new GotoPage
                    {
                        Page = NorvoLixPage.UpdateRunning
                    });
                    _eventAggregator.PublishEvent(new IsUpdating { State = Base.Messages.State.Start });

                    var thread = new Thread(() =>
                    {
                        // Passes the chosen file to RunUpdate on a background thread. The second
                        // argument is true only when FirmwareState is necessary and the file is not
                        // meant for small-capacity units.
                        SelectedDevice.Device.RunUpdate(SelectedFile.File, SelectedFile.File.Compatibility.FirmwareState == RdUpdateNeedEnum.necessary && !SelectedFile.File.updateIsForSmallCapacity,true, SelectedFile.File.updateIsForSmallCapacity);
                    });
                    thread.Start();
                }, o => SelectedDevice != null && SelectedFile != null && SelectedFile.File.Compatibility.IsCompatible && SelectedFile.File.Compatibility.IsNecessary));
            }
        }

        #endregion Commands

        #region Event Handler

        /// <summary>
        /// A new device can change every entry's compatibility, so all entries are rechecked
        /// against it.
        /// </summary>
        public override void OnEventHandler(SelectedDeviceChanged e)
        {
            base.OnEventHandler(e);
            CheckFirmwareCompability();
        }

        #endregion Event Handler

        #region Methods

        private void CheckFirmwareCompability()
        {
            if (FirmwareList == null)
                return;

            foreach (FileListViewEntry entry in FirmwareList)
            {
                CheckFirmwareCompability(entry.File);
            }
        }

        /// <summary>
        /// Leaves the file's result unchanged when no device is selected; otherwise it passes the
        /// device's identity and version fields to CheckCompatibility.
        /// </summary>
        private void CheckFirmwareCompability(RdFileBase file)
        {
            if (SelectedDevice == null)
                return;

            file.Compatibility.CheckCompatibility(
                SelectedDevice.Device.IsUnspecified,
                SelectedDevice.Device.DeviceFamily,
                SelectedDevice.Device.DeviceVariant,
                SelectedDevice.Device.DeviceRevision,
                SelectedDevice.Device.DeviceControlerModuleSerialNumber,
                SelectedDevice.Device.DeviceFirmwareVersion,
                SelectedDevice.Device.DeviceIdentCode,
                SelectedDevice.Device.DeviceApplicationVersion,
                SelectedDevice.Device.DeviceSoftwareDisplayVersion);
            // Runs after CheckCompatibility so that call cannot overwrite it. A file whose
            // small-capacity flag differs from the device's, for example a small-capacity device
            // with a file flagged false, is marked incompatible, and FlashCommand stays disabled
            // for it.
            if (SelectedDevice.IsSmallCapacity() != file.updateIsForSmallCapacity)
                file.Compatibility.IsCompatible = false;
        }

        /// <summary>
        /// Passes null when no device is selected. A false result from DownloadFirmwareFile leaves
        /// the list and the captions as they were.
        /// </summary>
        private void Download()
        {
            if (!_communicator.DownloadFirmwareFile(SelectedDevice?.Device))
                return;

            // This method runs on the download thread, so the list update, the LastUpdateMsg
            // change and the caption rewrite are run synchronously on the application's dispatcher
            // thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                Refresh();

                OnPropertyChanged("LastUpdateMsg");

                _downloadItem.Content = $"Download ({AvailableUpdates})";
            });
        }

        private void DownloadSoftware()
        {
            _communicator.DownloadSoftwareFiles(false);
        }

        private void ViewLoaded(object obj)
        {
            Refresh();
        }

        /// <summary>
        /// Syncs FirmwareList with the archive in place instead of replacing it, so entries present
        /// before and after keep their instance and state, such as IsSelected.
        /// </summary>
        private void Refresh()
        {
            // Created and announced once; after that the collection itself is never replaced, only
            // edited.
            if (FirmwareList == null)
            {
                FirmwareList = new ObservableCollection<FileListViewEntry>();
                OnPropertyChanged(nameof(FirmwareList));
            }
            _communicator.RefreshFirmwareArchive();

            var newList = _communicator.AvailableFirmwares.Select(f => new FileListViewEntry(f.Value)).ToList();

            // Except compares with FileListViewEntry's default equality. Both lists are
            // materialized with ToList before FirmwareList changes, because enumerating a lazy
            // Except over a collection being modified would throw.
            var deleteList = FirmwareList.Except(newList).ToList();
            var addList = newList.Except(FirmwareList).ToList();

            foreach (var item in deleteList)
            {
                FirmwareList.Remove(item);
            }

            foreach (var item in addList)
            {
                var index = 0;
                // Scans from the front while the new item compares less than the current entry,
                // then inserts at the first entry where it does not. For example, with [A, B], an
                // item less than A but not less than B goes to index 1.
                for (; index < FirmwareList.Count && item < FirmwareList[index]; index++)
                {
                }

                FirmwareList.Insert(index, item);
                // Only newly inserted entries are checked here; kept entries retain their earlier
                // result until the next device change.
                CheckFirmwareCompability(item.File);
            }
        }

        private void FirmwareListSelectionChanged()
        {
            // When several entries are marked selected, the first in list order is the one shown.
            var selectedItems = FirmwareList.Where(f => f.IsSelected).ToList();

            if (!selectedItems.Any())
            {
                ReleaseNotes = string.Empty;
                SelectedFile = null;

                OnPropertyChanged(nameof(IsFirmware));

                return;
            }

            var fileToFocus = selectedItems.First();
            SelectedFile = fileToFocus;

            // Release notes are requested by the two-letter UI language code, such as "en".
            ReleaseNotes = fileToFocus.File.GetReleaseNotes(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            OnPropertyChanged(nameof(IsFirmware));
        }


        /// <summary>
        /// Adds the chosen file to the archive, refreshes the list and rewrites the download
        /// caption with the new count; a null path does nothing.
        /// </summary>
        private void AddFile(string path)
        {
            if (path == null)
                return;

            _communicator.AddFirmwareToArchive(path);
            Refresh();

            _downloadItem.Content = $"Download ({AvailableUpdates})";
        }

        #endregion Methods

        /// <summary>
        /// Builds a new list on each read but reuses _downloadItem, so caption rewrites reach the
        /// item that is shown.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>()
                {
                    new ContentMenuItem { Command = AddCommand, Content = "Add", Icon = "Icon.Add" },
                    _downloadItem,
                    new ContentMenuItem { Command = ReportsCommand, Content = "Reports", Icon = "Icon.Document" },
                    new ContentMenuItem { Command = FlashCommand, Content = "Flash", Icon = "Icon.ArrowRight" }, };
            }
        }

        public FileListViewEntry FirmwareItem { get; set; }

        public override void ResetPage()
        {
            // Recomputes the caption count on page reset, for example after a device change
            // altered AvailableUpdates.
            _downloadItem.Content = $"Download ({AvailableUpdates})";
        }
    }
}
