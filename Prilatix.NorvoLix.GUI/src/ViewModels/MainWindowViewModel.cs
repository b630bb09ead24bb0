/*
 * Keeps one view model per page in a fixed map and switches between them through CurrentPage,
 * which calls LeavePage on the old page and ResetPage on the new one. It also builds the main
 * menu, whose commands are enabled only while no update runs and, for device items, once loading
 * has reached 100. Choosing a device starts two threads that share _progressItem and _wait: one
 * connects and synchronizes, and the other mirrors progress onto the Progress page and then opens
 * the overview. Aggregator messages and base overrides handle page requests, update state,
 * progress and transfer results, a lost connection and reconnection. A lost connection saves the
 * mode in ModeBefore, and a transfer result of Success or Error falls back to None after 2 s.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.EventAggregator;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.GUI.CommonEventArgs;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;


namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// Each ISubscriber&lt;T&gt; listed here is served by a matching public OnEventHandler(T)
    /// overload further down.
    /// </summary>
    public class MainWindowViewModel : NorvoLixViewModelBase, ISubscriber<GotoPage>, ISubscriber<IsUpdating>, ISubscriber<ProgressMessage>, ISubscriber<TransferMessage>
    {
        #region Attributes


        /// <summary>
        /// Holds the most recent one-shot reset timer, so the timer stays referenced until its
        /// callback has run.
        /// </summary>
        private System.Threading.Timer _timerTransfer;

        /// <summary>
        /// Backing flag for IsUpdating. While it is true, MainMenuActive and AppMenuActive are
        /// false, and every command gated on them is disabled.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// Every page instance is created once in the constructor and reused, so a page keeps its
        /// state between visits apart from what ResetPage clears. NorvoLixPage.None has no entry.
        /// </summary>
        private readonly IDictionary<NorvoLixPage, NorvoLixViewModelBase> _pages;

        private NorvoLixPage _currentPage;
        /// <summary>
        /// Set to true by the device-selection handler before either thread starts and cleared at
        /// the end of Connect. The progress thread polls it to know when loading is over.
        /// </summary>
        private bool _wait;
        private CommunicationMode _mode;

        /// <summary>
        /// Written by the connect thread and by Synchronize, which receives it, and read by the
        /// progress thread. Menu CanExecute checks also read Value &gt;= 100 to enable device
        /// items.
        /// </summary>
        private ProgressStatus _progressItem = new ProgressStatus();

        #endregion

        #region Events
        /// <summary>
        /// Raised after returning to the start page so the view can collapse every open menu.
        /// </summary>
        public event EventHandler CloseAllMenuItems;
        /// <summary>
        /// Raised with a menu header text so the view can open the matching menu item.
        /// </summary>
        public event EventHandler<OpenMenuItemEventArgs> OpenMenuItem;
        #endregion

        #region Constructor
        /// <summary>
        /// Logs the assembly version and the file creation date of the assembly before building the
        /// pages.
        /// </summary>
        public MainWindowViewModel()
        {
            // Get the information of this current assembly
            Version v = Assembly.GetExecutingAssembly().GetName().Version;

            // Get the information when this assembly has created
            string date = String.Format("{0:yyyy-MM-dd}", File.GetCreationTime(Assembly.GetExecutingAssembly().Location));

            // Log this information
            Logger.GetLogger(this, "Start").Info(String.Format("=== Starting {0} {1} / {2} ===", "Blue e+ Updater", v, date));

            // Each page enum value is mapped to its view model. Any page set on CurrentPage other
            // than None must appear here.
            _pages = new Dictionary<NorvoLixPage, NorvoLixViewModelBase>()
            {
                { NorvoLixPage.Start, new StartViewModel() },
                { NorvoLixPage.FlowChart, new FlowChartViewModel() },
                { NorvoLixPage.FlowChartMinichiller, new FlowChartMinichillerViewModel() },
                { NorvoLixPage.FlowChartSmallCapacityBlueEPlus, new FlowChartSmallCapacityViewModel() },
                { NorvoLixPage.Progress, new ProgressViewModel() },

                {NorvoLixPage.Updater, new UpdaterViewModel() },
                {NorvoLixPage.UpdateRunning, new UpdateRunningViewModel() },
                { NorvoLixPage.Report, new ReportViewModel() },
                { NorvoLixPage.Events, new EventsViewModel() },
                { NorvoLixPage.Error, new ErrorViewModel() },
                { NorvoLixPage.EfficiencyCockpit, new EfficiencyViewModel() },
                { NorvoLixPage.DisplayConfig, new DisplayConfigViewModel() },
                { NorvoLixPage.DisplayConfigSC, new DisplayConfigSCViewModel() },
                { NorvoLixPage.LongtermMeasurement, new LongtermMeasurementViewModel() },
                { NorvoLixPage.Overview, new OverviewViewModel() },
                { NorvoLixPage.Parameter, new ParameterViewModel() },
                { NorvoLixPage.ParameterMinichiller, new ParameterMinichillerViewModel() },
                { NorvoLixPage.ParameterSmallCapacityBlueEPlus, new ParameterSmallCapacityBlueEPlusViewModel() },
                { NorvoLixPage.NetworkConfigSmallCapacity, new NetworkSCViewModel() },
                { NorvoLixPage.Onboarding, new OnboardingViewModel() },
                { NorvoLixPage.AlarmRelay, new AlarmRelayViewModel() },
                { NorvoLixPage.LanguageSettings, new LanguageSettingsViewModel() },
                { NorvoLixPage.PreSettings, new PreSettingsViewModel() },
                { NorvoLixPage.ContactPrilatix, new ContactPrilatixViewModel() },
                { NorvoLixPage.Selftest, new SelftestViewModel() },
                { NorvoLixPage.FactoryReset, new FactoryResetViewModel() },
                { NorvoLixPage.ServiceRequest, new ServiceRequestViewModel() },
                { NorvoLixPage.SparePartRequest, new SparePartRequestViewModel() },
                {NorvoLixPage.DeviceInformation, new DeviceInformationViewModel()},
                { NorvoLixPage.AssemblyInstructions, new AssemblyInstructionsViewModel() },
                { NorvoLixPage.About, new AboutViewModel() },
                {NorvoLixPage.NorvoLixUpdate, new NorvoLixUpdateViewModel()},
                { NorvoLixPage.TermsOfLicense, new TermsOfLicenseViewModel() },
                { NorvoLixPage.PrivacyNotice, new PrivacyNoticeViewModel() },
                { NorvoLixPage.Help, new HelpViewViewModel() },
                { NorvoLixPage.ServiceDataUpdate, new ServiceDataUpdateViewModel() },
                { NorvoLixPage.License, new LicenseViewModel() },
            };

            Progress = false;
            Transfer = TransferState.None;
            CreateMainMenu();
            // CurrentPage is set last because its setter indexes _pages, which only exists from
            // this point on.
            CurrentPage = NorvoLixPage.Start;
        }

        /// <summary>
        /// Changing the flag also raises change notifications for the two menu flags derived from
        /// it. It then asks WPF to re-query CanExecute on all commands, so menus lock or unlock at
        /// once.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }
            set
            {
                _isUpdating = value;
                OnPropertyChanged(nameof(IsUpdating));
                OnPropertyChanged(nameof(MainMenuActive));
                OnPropertyChanged(nameof(AppMenuActive));
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool MainMenuActive => !IsUpdating;
        public bool AppMenuActive => !IsUpdating;

        #endregion


        #region Methods

        /// <summary>
        /// Builds the menu tree once. Top-level items with an empty action exist only to open
        /// submenus, and their CanExecute decides whether the submenu can be opened.
        /// </summary>
        private void CreateMainMenu()
        {
            MainMenu = new List<TachoMenuItem>();

            // The device menu needs an active menu, a selected device and finished loading. Inside
            // it, Overview only needs a device, while Information also waits for progress to reach
            // 100.
            MainMenu.Add(new TachoMenuItem
            {
                Header = Language.Resources.menu_device,
                Command = new RelayCommand(_ => { }, new Func<object, bool>(_ => MainMenuActive && (SelectedDevice != null) && _progressItem.Value >= 100)),
                Items =
                {
                    new TachoMenuItem { Header = Language.Resources.menu_overview,
                        Command = new RelayCommand(_ =>
                        {
                            CurrentPage = NorvoLixPage.Overview;
                        }, new Func<object, bool>(_ => MainMenuActive && IsDeviceLoaded)) },
                    new TachoMenuItem { Header = Language.Resources.menu_information,
                        Command = new RelayCommand(_ =>
                        {
                            CurrentPage = NorvoLixPage.DeviceInformation;
                        }, new Func<object, bool>(_ => MainMenuActive && IsDeviceLoaded && _progressItem.Value >= 100)) },
                }
            });

            // The menu item keeps the single command instance returned by the getter at this
            // moment.
            MainMenu.Add(new TachoMenuItem { Header = Language.Resources.menu_fwupdate, Command = GoToFWUpatesCommand });

            // Language, contact and about entries are created with IsEnabled false. Only the
            // impressum entry is created enabled here.
            MainMenu.Add(new TachoMenuItem
            {
                Header = Language.Resources.menu_properties,
                Command = new RelayCommand(_ => { }, new Func<object, bool>(_ => MainMenuActive)),
                Items =
                {
                    new TachoMenuItem { Header = Language.Resources.language_UpperCase, Command = new RelayCommand(_ => CurrentPage = NorvoLixPage.LanguageSettings, new Func<object, bool>(_ => MainMenuActive)), IsEnabled = false },
                    new TachoMenuItem { Header = Language.Resources.menu_contact, Command = new RelayCommand(_ => CurrentPage = NorvoLixPage.ContactPrilatix, new Func<object, bool>(_ => MainMenuActive)), IsEnabled = false },
                    new TachoMenuItem { Header = Language.Resources.menu_impressum, Command = new RelayCommand(_ => OpenImpressum(), new Func<object, bool>(_ => MainMenuActive)) },
                    new TachoMenuItem { Header = Language.Resources.menu_about.SubstituteParam("Blue e+ Updater"), Command = new RelayCommand(_ => CurrentPage = NorvoLixPage.About, new Func<object, bool>(_ => MainMenuActive)), IsEnabled = false },
                } });

            // MainMenu has a private setter without notification, so the change is raised by hand
            // after the list is filled.
            OnPropertyChanged(nameof(MainMenu));
        }

        /// <summary>
        /// Reads the device from the base class's static field and picks the small-capacity display
        /// page or the standard one.
        /// </summary>
        private void OpenDisplayConfigPage()
        {
            if (NorvoLixViewModelBase._selectedDevice.IsSmallCapacity())
                CurrentPage = NorvoLixPage.DisplayConfigSC;
            else
                CurrentPage = NorvoLixPage.DisplayConfig;
        }

        /// <summary>
        /// Non-small-capacity devices have no network page. None shows no page.
        /// </summary>
        private void OpenNetworkPage()
        {
            // Setting None runs LeavePage on the current page but no ResetPage, and CurrentView
            // throws until another page is set.
            if (NorvoLixViewModelBase._selectedDevice.IsSmallCapacity())
                CurrentPage = NorvoLixPage.NetworkConfigSmallCapacity;
            else
                CurrentPage = NorvoLixPage.None;
        }

        /// <summary>
        /// The cooling check comes first, so a device that passes both checks gets FlowChart. Any
        /// device that is neither cooling nor small capacity falls to the minichiller page.
        /// </summary>
        private void OpenFlowChartPage()
        {
            if (NorvoLixViewModelBase._selectedDevice.IsCoolingDevice())
                CurrentPage = NorvoLixPage.FlowChart;
            else if (NorvoLixViewModelBase._selectedDevice.IsSmallCapacity())
                CurrentPage = NorvoLixPage.FlowChartSmallCapacityBlueEPlus;
            else
                CurrentPage = NorvoLixPage.FlowChartMinichiller;
        }

        /// <summary>
        /// Uses the same order of checks as the flow chart: cooling first, then small capacity, and
        /// otherwise minichiller.
        /// </summary>
        private void OpenParameterPage()
        {
            if (NorvoLixViewModelBase._selectedDevice.IsCoolingDevice())
                CurrentPage = NorvoLixPage.Parameter;
            else if (NorvoLixViewModelBase._selectedDevice.IsSmallCapacity())
                CurrentPage = NorvoLixPage.ParameterSmallCapacityBlueEPlus;
            else
                CurrentPage = NorvoLixPage.ParameterMinichiller;
        }

        /// <summary>
        /// Starts the localized impressum link through Process.Start, which hands it to the shell.
        /// An empty or missing link does nothing, and any exception from the launch is swallowed
        /// without a message.
        /// </summary>
        private void OpenImpressum()
        {
            string LinkImpressum = Language.Resources.Link_Impressum;
            try
            {
                if (!string.IsNullOrEmpty(LinkImpressum))
                {
                    Process.Start(LinkImpressum);
                }
            }
            catch
            {
            }


        }

        public NorvoLixPage CurrentPage
        {
            get
            {
                return _currentPage;
            }

            // Switching pages calls LeavePage on the old page and ResetPage on the new one.
            // None has no entry in _pages and is skipped. Any other value must exist in _pages
            // or a KeyNotFoundException is thrown.
            set
            {
                if (_currentPage != NorvoLixPage.None)
                {
                    _pages[_currentPage].LeavePage();
                }

                _currentPage = value;

                if (_currentPage != NorvoLixPage.None)
                {
                    _pages[_currentPage].ResetPage();
                }

                // Null is the binding convention for all properties, so CurrentView, PageHeadline
                // and the other bound values are re-read. Setting the same page again still runs
                // LeavePage and ResetPage.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// This throws if CurrentPage is None, because None has no entry in _pages.
        /// </summary>
        public NorvoLixViewModelBase CurrentView => _pages[CurrentPage];

        /// <summary>
        /// ResourceManager.GetString returns null for a missing key, and that null is handed back
        /// unchanged for every page except About.
        /// </summary>
        public string PageHeadline
        {
            get
            {
                // The resource key is built as the enum type name plus the member name, for
                // example "NorvoLixPage_Overview". Each page therefore needs a matching resource
                // string.
                string headline = Language.Resources.ResourceManager.GetString(CurrentPage.GetType().Name + "_" + CurrentPage.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                // The About headline contains a placeholder that is filled with the product name,
                // in the same way as the About menu entry.
                if (CurrentPage == NorvoLixPage.About)
                    return headline.SubstituteParam("Blue e+ Updater");
                else
                    return headline;
            }
        }

        /// <summary>
        /// Configures the shared communicator singleton, setting the mode first and then the
        /// device, before Connect uses it.
        /// </summary>
        private void SetDeviceAndConnectionModeForCommunicator(CoolingDevice device, CommunicationMode mode)
        {
            NorvoLixCommunicator.Instance.Mode = mode;
            NorvoLixCommunicator.Instance.SelectedDevice = device;
        }

        /// <summary>
        /// Runs on a worker thread started by the device-selection handler. Progress moves from 0
        /// to 30 to 100, and _wait is cleared at the end whether or not a device was selected, so
        /// the progress thread always stops looping.
        /// </summary>
        private void Connect()
        {
            if (SelectedDevice != null)
            {
                // Log this
                Logger.GetLogger(this, "Connect").Debug("Connecting to device with article number " + SelectedDevice.Device.ArticleNo + " and serial number " + SelectedDevice.Device.DeviceIdentCode);

                // Inform viewmodels about the selected device
                this._eventAggregator.PublishEvent(new ConnectionMessage() { Connected = NorvoLixCommunicator.Instance.IsConnected });


                // Show first progress bar
                _progressItem.Msg = Language.Resources.ConnectLoadingData;
                _progressItem.Value = 30;

                // CommandManager has to be used on the UI thread, so the re-query is marshalled
                // through the dispatcher. This lets menu items react to the new progress value.
                Application.Current.Dispatcher.Invoke(() => { CommandManager.InvalidateRequerySuggested(); });

                // Request values from device but not in demo mode
                if (Mode != CommunicationMode.Offline)
                    NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.Default, _progressItem);
            }

            // Show progress bar
            _progressItem.Msg = Language.Resources.ConnectLoadingDataDone;
            // Reaching 100 is the condition the device menu items wait for in their CanExecute
            // checks.
            _progressItem.Value = 100;

            if (SelectedDevice != null && SelectedDevice.Device != null)
            {
                // Log this
                Logger.GetLogger(this, "Connect").Debug("Connection established");
            }

            _wait = false;

            Application.Current.Dispatcher.Invoke(() => { CommandManager.InvalidateRequerySuggested(); });
        }

        #region override

        /// <summary>
        /// Clears a running update first, so the menus are usable again on the error page.
        /// </summary>
        public override void ConnectionLost()
        {
            base.ConnectionLost();

            if (IsUpdating)
                IsUpdating = false;

            // On the start page no device is in use, so the page and the mode are left unchanged.
            if (CurrentPage == NorvoLixPage.Start)
                return;

            CurrentPage = NorvoLixPage.Error;
            // The mode is remembered only the first time. Repeated losses then do not overwrite
            // the real mode with Offline. When the connection comes back,
            // OnEventHandler(ConnectionMessage) restores it.
            if (ModeBefore == CommunicationMode.None)
                ModeBefore = Mode;
            Mode = CommunicationMode.Offline;


        }

        public override void OnEventHandler(SelectedDeviceChanged e)
        {

            // Set before either thread starts, so the progress loop cannot see a stale false and
            // exit at once.
            _wait = true;
            // The connect thread resets the shared progress to 0 with the connecting message,
            // configures the communicator, and then runs the blocking Connect.
            new Thread(() =>
            {
                _progressItem.Msg = Language.Resources.Connecting;
                _progressItem.Value = 0;
                SetDeviceAndConnectionModeForCommunicator(e.Device.Device, e.Mode);
                Connect();
            }).Start();

            // The display thread switches to the Progress page and copies message and value into
            // that page every 100 ms until Connect clears _wait.
            new Thread(() =>
            {

                CurrentPage = NorvoLixPage.Progress;
                while (_wait)
                {
                    (_pages[NorvoLixPage.Progress] as ProgressViewModel).Message = _progressItem.Msg;
                    (_pages[NorvoLixPage.Progress] as ProgressViewModel).Progress = _progressItem.Value;

                    Thread.Sleep(100);
                }

                // Pauses a further second after loading ends, so the final progress state stays
                // visible before the page changes.
                Thread.Sleep(1000);

                if (SelectedDevice != null)
                {
                    // The thread only switches to the overview if the user has not navigated
                    // elsewhere while loading. This covers a lost connection, which sets
                    // Error.
                    if (CurrentPage == NorvoLixPage.Progress || CurrentPage == NorvoLixPage.Start)
                    {
                        CurrentPage = NorvoLixPage.Overview;
                        Application.Current.Dispatcher.Invoke(() => OpenMenuItem?.Invoke(this, new OpenMenuItemEventArgs(Language.Resources.menu_overview)));
                    }
                }
            }).Start();



        }

        /// <summary>
        /// A request for the page already shown is ignored, so that page is not left and reset.
        /// </summary>
        public void OnEventHandler(GotoPage e)
        {
            if (CurrentPage == e.Page)
            {
                return;
            }

            CurrentPage = e.Page;

            // The reset runs after the page switch. It closes the communicator and clears the
            // device, the mode and the connected flag in both the communicator and this view
            // model.
            if (e.Reset)
            {
                NorvoLixCommunicator.Instance.Close();
                NorvoLixCommunicator.Instance.SelectedDevice = null;
                SelectedDevice = null;
                Mode = CommunicationMode.None;
                this.Connected = false;
            }
        }

        public override void OnEventHandler(ConnectionMessage e)
        {
            base.OnEventHandler(e);

            // The saved mode is restored only when a loss earlier stored one. Clearing ModeBefore
            // afterwards lets the next loss save again.
            if (e.Connected && ModeBefore != CommunicationMode.None)
            {
                Mode = ModeBefore;
                ModeBefore = CommunicationMode.None;
            }
        }

        public void OnEventHandler(IsUpdating e)
        {
            // Only State.Start marks an update as running. Every other state clears the flag.
            IsUpdating = e.State == State.Start;
        }

        #endregion override

        #endregion
        #region Properties

        /// <summary>
        /// Filled once by CreateMainMenu in the constructor.
        /// </summary>
        public List<TachoMenuItem> MainMenu { get; private set; }

        /// <summary>
        /// Current communication mode
        /// </summary>
        public CommunicationMode Mode
        {
            get { return _mode; }
            // Raises a change notification. SaveCommand's CanExecute turns false while the mode is
            // Offline.
            set
            {
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        /// <summary>
        /// True as soon as a device is selected, even before loading has reached 100.
        /// </summary>
        public bool IsDeviceLoaded => this.SelectedDevice != null;
        /// <summary>
        /// These three visibility flags are constant false, so the bound buttons never show.
        /// </summary>
        public bool AlarmButtonVisibility => false;
        public bool FirmwareUpdateButtonVisibility => false;
        public bool SaveButtonVisibility => false;

        public string WindowTitle
        {
            get
            {
                return "Blue e+ Updater";
            }
        }

        /// <summary>
        /// None means that no mode has been saved by ConnectionLost.
        /// </summary>
        public CommunicationMode ModeBefore { get; set; }
        #endregion


        #region Commands

        /// <summary>
        /// The getter creates a new command on every access. Saving runs on a worker thread, and
        /// setting Transfer to Success starts the 2 s timer that hides the result again.
        /// </summary>
        public ICommand SaveCommand => new RelayCommand(
                _ =>
                {
                    // Running is set on the UI thread before the worker starts. Success is set
                    // only after SaveDevice returns, and that also starts the reset timer.
                    Transfer = TransferState.Running;
                    OnPropertyChanged(null);
                    new Thread(() =>
                    {
                        NorvoLixCommunicator.Instance.SaveDevice(SelectedDevice.Device);
                        OnPropertyChanged(null);
                        Transfer = TransferState.Success;
                    }).Start();
                },
                new Func<object, bool>(_ => AppMenuActive && SelectedDevice != null && SelectedDevice.Device != null && Mode != CommunicationMode.Offline));

        /// <summary>
        /// Stopping the measurement and detaching the device from the communicator run on a worker
        /// thread. Meanwhile the view model clears its own state and returns to the start page
        /// straight away, so both happen at the same time.
        /// </summary>
        public ICommand GoToStartCommand => new RelayCommand(
                _ =>
                {
                    new Thread(() =>
                    {
                        NorvoLixCommunicator.Instance.StopMeasurement();
                        NorvoLixCommunicator.Instance.SelectedDevice = null;
                    }).Start();

                    SelectedDevice = null;
                    Mode = CommunicationMode.None;
                    Connected = false;
                    CurrentPage = NorvoLixPage.Start;
                    this.CloseAllMenuItems?.Invoke(this, null);
                },
                new Func<object, bool>(_ => AppMenuActive));

        /// <summary>
        /// Needs a selected device and a license level of at least Customer, which relies on the
        /// order of the LicenseLevel enum. It opens the messages menu entry after switching pages.
        /// </summary>
        public ICommand GoToEventsCommand => new RelayCommand(
                _ =>
                {
                    CurrentPage = NorvoLixPage.Events;
                    OpenMenuItem?.Invoke(this, new OpenMenuItemEventArgs(Language.Resources.menu_messages));
                },
                new Func<object, bool>(_ => AppMenuActive && LicenseLevel >= LicenseLevel.Customer && SelectedDevice != null));

        /// <summary>
        /// Gated only on AppMenuActive, so the firmware update page can be opened with no device
        /// selected.
        /// </summary>
        public ICommand GoToFWUpatesCommand => new RelayCommand(
            _ =>
            {
                CurrentPage = NorvoLixPage.Updater;
                OpenMenuItem?.Invoke(this, new OpenMenuItemEventArgs(Language.Resources.menu_fwupdate));
            },
            new Func<object, bool>(_ => AppMenuActive));

        #endregion

        /// <summary>
        /// Returns 0 with no device selected, and otherwise the device's own alarm count.
        /// </summary>
        public int AlarmCount
        {
            get
            {
                if (SelectedDevice == null)
                    return 0;
                else

                    return SelectedDevice.AlarmCount;
            }
        }



        /// <summary>
        /// Returns 0 with no device selected, and otherwise the device's firmware update count.
        /// </summary>
        public int FWCount
        {
            get
            {
                if (SelectedDevice == null)
                    return 0;
                else
                    return SelectedDevice.FirmwareUpdateCount;
            }
        }


        #region ProgressBar

        /// <summary>
        /// Overrides the base property to raise a change notification on each set, using the base
        /// class's _progress field.
        /// </summary>
        public override bool Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// Shows or hides the progress indicator as the message asks.
        /// </summary>
        public void OnEventHandler(ProgressMessage e)
        {
            Progress = e.ShowProgress;
        }
        #endregion ProgressBar

        #region Transfer
        public override TransferState Transfer
        {
            get { return _transfer; }
            set
            {
                _transfer = value;
                OnPropertyChanged(nameof(Transfer));

                // Error and Success are shown only briefly. A one-shot timer resets the state to None
                // after 2000 ms, with a period of 0 meaning no repeat. Each new result replaces
                // the previous timer reference.
                if (_transfer == TransferState.Error || _transfer == TransferState.Success)
                {
                    Logger.GetLogger(this, "Debug").Debug("Start timer");
                    _timerTransfer = new System.Threading.Timer(this.resetTransfer, null, 2000, 0);
                    Logger.GetLogger(this, "Debug").Debug("Started timer");
                }
            }
        }

        /// <summary>
        /// The result text is set before the state, so it is already in place when Success or Error
        /// starts the reset timer.
        /// </summary>
        public void OnEventHandler(TransferMessage e)
        {
            TransferResult = e.TransferResult;
            Transfer = e.ShowTransfer;
        }

        /// <summary>
        /// Called once by the timer on a thread-pool thread, 2000 ms after a result was shown. It
        /// puts the state back to None and empties the result text.
        /// </summary>
        private void resetTransfer(Object stateInfo)
        {
            Logger.GetLogger(this, "Debug").Debug("Timer execute");
            Transfer = TransferState.None;
            TransferResult = string.Empty;
        }


        #endregion Transfer
    }
}
