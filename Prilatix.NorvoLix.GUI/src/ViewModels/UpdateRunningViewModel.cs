/*
 * Shows the progress of a running device update. It subscribes to the selected device's progress
 * events, copies each event's overall value into Progress and its sub-value into one of twelve
 * step bars chosen by the event state, and ends the update on the finished or aborted state.
 * _isUpdating is the shared lock: it starts true, PublishUpdateFinished clears it on the
 * dispatcher thread captured at construction, and ClearProgress (run by ResetPage) sets it again.
 * Both navigation commands read it, so Finished and Reports stay disabled while an update runs.
 */
using System.Windows.Input;
using System.Windows.Threading;
using Prilatix.SOLRIBEX;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.Base;
using System.Collections.Generic;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class UpdateRunningViewModel : NorvoLixViewModelBase
    {
        #region private fields

        /// <summary>
        /// Captured from the constructing thread, so a later Invoke runs PublishUpdateFinished on
        /// that thread and blocks the event's thread until it returns.
        /// </summary>
        private readonly Dispatcher _dispatcherObject;

        /// <summary>
        /// Starts as true so that both navigation commands stay disabled until a finishing state
        /// arrives. ClearProgress sets it back to true.
        /// </summary>
        private bool _isUpdating = true;
        /// <summary>
        /// Overall progress of the update. The twelve fields below each hold the sub-progress of
        /// one step; the switch in UpdateProgressChangedHandler fills them and ClearProgress zeroes
        /// them.
        /// </summary>
        private int _progress;
        private int _progressUsw;
        private int _progressFsw;
        private int _progressUfw;
        private int _progressFfw;
        private int _progressRfw;
        private int _progressRsw;
        private int _progressUcontroller;
        private int _progressFcontroller;
        private int _progressRcontroller;
        private int _progressUdisplay;
        private int _progressFdisplay;
        private int _progressRdisplay;
        /// <summary>
        /// Result shown when the update ends: UpdateSuccessful for finished, UpdateWarning for
        /// aborted, and the enum's default after ClearProgress.
        /// </summary>
        private ErrorStates _updateState;
        public bool ForceUpdate = false;
        private RelayCommand _gotoRelayCommand;
        public RelayCommand _finishedCommand;

        #endregion

        #region constructor

        /// <summary>
        /// Takes the current thread's dispatcher, so the view model should be created on the thread
        /// that is meant to run PublishUpdateFinished.
        /// </summary>
        public UpdateRunningViewModel()
        {
            _dispatcherObject = Dispatcher.CurrentDispatcher;
        }

        #endregion
        #region properties

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        public int ProgressUsw
        {
            get => _progressUsw;
            set
            {
                _progressUsw = value;
                OnPropertyChanged("ProgressUsw");
            }
        }

        public int ProgressFsw
        {
            get => _progressFsw;
            set
            {
                _progressFsw = value;
                OnPropertyChanged("ProgressFsw");
            }
        }

        public int ProgressUfw
        {
            get => _progressUfw;
            set
            {
                _progressUfw = value;
                OnPropertyChanged("ProgressUfw");
            }
        }

        public int ProgressFfw
        {
            get => _progressFfw;
            set
            {
                _progressFfw = value;
                OnPropertyChanged("ProgressFfw");
            }
        }

        public int ProgressRfw
        {
            get => _progressRfw;
            set
            {
                _progressRfw = value;
                OnPropertyChanged("ProgressRfw");
            }
        }

        public int ProgressRsw
        {
            get => _progressRsw;
            set
            {
                _progressRsw = value;
                OnPropertyChanged("ProgressRsw");
            }
        }

        public int ProgressUcontroller
        {
            get => _progressUcontroller;
            set
            {
                _progressUcontroller = value;
                OnPropertyChanged("ProgressUcontroller");
            }
        }

        public int ProgressFcontroller
        {
            get => _progressFcontroller;
            set
            {
                _progressFcontroller = value;
                OnPropertyChanged("ProgressFcontroller");
            }
        }

        public int ProgressRcontroller
        {
            get => _progressRcontroller;
            set
            {
                _progressRcontroller = value;
                OnPropertyChanged("ProgressRcontroller");
            }
        }

        public int ProgressUdisplay
        {
            get => _progressUdisplay;
            set
            {
                _progressUdisplay = value;
                OnPropertyChanged("ProgressUdisplay");
            }
        }

        public int ProgressFdisplay
        {
            get => _progressFdisplay;
            set
            {
                _progressFdisplay = value;
                OnPropertyChanged("ProgressFdisplay");
            }
        }

        public int ProgressRdisplay
        {
            get => _progressRdisplay;
            set
            {
                _progressRdisplay = value;
                OnPropertyChanged("ProgressRdisplay");
            }
        }

        public ErrorStates UpdateState
        {
            get => _updateState;
            set
            {
                _updateState = value;
                OnPropertyChanged("UpdateState");
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Moves the progress subscription from the previously selected device to the new one, so
        /// only the current device's events reach the bars. Each side is skipped when the wrapper
        /// or its Device is null, for example on the first selection, when there is no previous
        /// device.
        /// </summary>
        public override void OnEventHandler(SelectedDeviceChanged e)
        {
            base.OnEventHandler(e);

            if (e.LastSelectedDevice != null && e.LastSelectedDevice.Device != null)
                e.LastSelectedDevice.Device.RemoveEventHandler(UpdateProgressChangedHandler);

            if (e.Device != null && e.Device.Device != null)
                e.Device.Device.SetEventHandler(UpdateProgressChangedHandler);
        }

        /// <summary>
        /// Handles each progress event from the subscribed device. It sets the overall Progress,
        /// routes SubProgress to the bar that matches State, and on finished or aborted sets
        /// UpdateState and runs PublishUpdateFinished on the captured dispatcher.
        /// </summary>
        public void UpdateProgressChangedHandler(object sender, UpdateProgressEventArgs e)
        {
            // Events other than UPDATE_COMPLETE_WITH_EXTERN at 100 copy their own value, so a
            // flash_sw event at 42 sets Progress to 42.
            if (e.State == SollelinUpdateState.UPDATE_COMPLETE_WITH_EXTERN && e.Progress == 100)
                Progress = 1;
            else
                Progress = e.Progress;

            // The state-to-bar mapping is fixed by this switch. For example, reboot_sw feeds
            // ProgressRsw and reboot_sw_controller feeds ProgressRcontroller. States not listed
            // here only update the overall Progress.
            switch (e.State)
            {
                case SollelinUpdateState.upload_sw:
                    ProgressUsw = e.SubProgress;
                    break;

                case SollelinUpdateState.flash_sw:
                    ProgressFsw = e.SubProgress;
                    break;

                case SollelinUpdateState.reboot_sw:
                    ProgressRsw = e.SubProgress;
                    break;

                case SollelinUpdateState.upload_fw:
                    ProgressUfw = e.SubProgress;
                    break;

                case SollelinUpdateState.flash_fw:
                    ProgressFfw = e.SubProgress;
                    break;

                case SollelinUpdateState.reboot_fw:
                    ProgressRfw = e.SubProgress;
                    break;

                case SollelinUpdateState.upload_sw_controller:
                    ProgressUcontroller = e.SubProgress;
                    break;

                case SollelinUpdateState.upload_sw_display:
                    ProgressUdisplay = e.SubProgress;
                    break;

                case SollelinUpdateState.reboot_sw_display:
                    ProgressRdisplay = e.SubProgress;
                    break;

                case SollelinUpdateState.flash_sw_display:
                    ProgressFdisplay = e.SubProgress;
                    break;

                case SollelinUpdateState.flash_sw_controller:
                    ProgressFcontroller = e.SubProgress;
                    break;

                case SollelinUpdateState.reboot_sw_controller:
                    ProgressRcontroller = e.SubProgress;
                    break;

                // Setting the state here does not clear _isUpdating; PublishUpdateFinished does, and
                // the events after it (such as the closing idle) leave the page unlocked.
                case SollelinUpdateState.finished:
                    UpdateState = ErrorStates.UpdateSuccessful;
                    // Invoke blocks this handler until the Stop message is published and the lock
                    // is cleared, so the commands are already enabled when the next event is
                    // handled.
                    _dispatcherObject.Invoke(PublishUpdateFinished);
                    break;

                // aborted is shown as a warning rather than a success, but it ends the
                // update in the same way.
                case SollelinUpdateState.aborted:
                    UpdateState = ErrorStates.UpdateWarning;
                    _dispatcherObject.Invoke(PublishUpdateFinished);
                    break;
            }
        }

        /// <summary>
        /// Publishes IsUpdating Stop before clearing _isUpdating, which enables Finished and
        /// Reports; callers run it through _dispatcherObject, so the message goes out on the
        /// constructing thread.
        /// </summary>
        private void PublishUpdateFinished()
        {
            _eventAggregator.PublishEvent(new IsUpdating { State = GUI.Base.Messages.State.Stop });
            _isUpdating = false;
        }

        /// <summary>
        /// Returns the page to its starting state for the next update: it locks navigation again,
        /// zeroes the overall value and all twelve step values, and resets UpdateState to the enum
        /// default. Each setter raises its own PropertyChanged.
        /// </summary>
        private void ClearProgress()
        {
            _isUpdating = true;
            Progress = 0;
            ProgressFfw = 0;
            ProgressFsw = 0;
            ProgressRfw = 0;
            ProgressRsw = 0;
            ProgressUfw = 0;
            ProgressUsw = 0;
            ProgressUcontroller = 0;
            ProgressFcontroller = 0;
            ProgressRcontroller = 0;
            ProgressUdisplay = 0;
            ProgressFdisplay = 0;
            ProgressRdisplay = 0;
            UpdateState = default(ErrorStates);
        }
        #endregion
        #region overrides

        /// <summary>
        /// Builds a new list on every read, but both commands inside are cached, so every list
        /// shares the same command instances and the same _isUpdating checks.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>()
                {
                    new ContentMenuItem { Command = FinishedCommand, Content = "Finished", Icon = "Icon.ArrowLeft" },
                    new ContentMenuItem { Command = GotoReportCommand, Content = "Reports", Icon = "Icon.Document" },
                };
            }
        }

        /// <summary>
        /// Delegates to ClearProgress so that leftover bars and the unlocked state from a previous
        /// run do not carry over into the next one.
        /// </summary>
        public override void ResetPage()
        {
            ClearProgress();
        }

        /// <summary>
        /// Created on first read and cached; it navigates to the report page and can execute only
        /// once _isUpdating is false.
        /// </summary>
        public ICommand GotoReportCommand
        {
            get
            {
                return _gotoRelayCommand ?? (_gotoRelayCommand = new RelayCommand((o) =>
                {
                    _eventAggregator.PublishEvent(new GotoPage { Page = NorvoLixPage.Report });
                },
                    (p) => { return (!_isUpdating); }));
            }
        }

        /// <summary>
        /// Created on first read and cached; it returns to the updater page and uses the same
        /// _isUpdating guard as GotoReportCommand.
        /// </summary>
        public ICommand FinishedCommand
        {
            get
            {
                return _finishedCommand ?? (_finishedCommand = new RelayCommand((o) =>
                {
                    _eventAggregator.PublishEvent(new GotoPage { Page = NorvoLixPage.Updater });
                },
                    (p) => { return (!_isUpdating); }));
            }
        }

        #endregion
    }
}
