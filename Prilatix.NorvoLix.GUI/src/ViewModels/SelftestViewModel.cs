using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for starting a selftest
    /// </summary>
    public class SelftestViewModel : NorvoLixViewModelBase
    {
        #region Fields
        /// <summary>
        /// The timer to update progress and messages
        /// </summary>
        private DispatcherTimer _refreshTimer;

        #endregion /Fields
        #region Properties

        /// <summary>
        /// Backing field for the PercentDone property
        /// </summary>
        private int _percentDone;

        /// <summary>
        /// Gets or sets the percentDone
        /// </summary>
        public int PercentDone
        {
            get { return _percentDone; }
            set
            {
                _percentDone = value;
                OnPropertyChanged("PercentDone");
            }
        }

        /// <summary>
        /// Backing field for the MessageCount property
        /// </summary>
        private int _messageCount;

        /// <summary>
        /// Gets or sets the messageCount
        /// </summary>
        public int MessageCount
        {
            get { return _messageCount; }
            set
            {
                _messageCount = value;
                OnPropertyChanged("MessageCount");
            }
        }

        /// <summary>
        /// Backing field for the Active property
        /// </summary>
        private bool _active;

        /// <summary>
        /// Gets or sets the active
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                OnPropertyChanged("Active");
            }
        }

        /// <summary>
        /// Backing field for the ErrorState property
        /// </summary>
        private Prilatix.SOLRIBEX.ErrorStates _errorState;

        /// <summary>
        /// Gets or sets the errorState
        /// </summary>
        public Prilatix.SOLRIBEX.ErrorStates ErrorState
        {
            get { return _errorState; }
            set
            {
                _errorState = value;
                OnPropertyChanged("ErrorState");
            }
        }
        #endregion /Properties

        #region Methods

        /// <summary>
        /// Decides, which error icon should be shown
        /// </summary>
        public void checkErrorState()
        {
            if (PercentDone > 0 && PercentDone < 100)
            {
                this.ErrorState = Prilatix.SOLRIBEX.ErrorStates.Yellow;
            }
            else
            {
                if (!Active && MessageCount > 0 && PercentDone == 100)
                {
                    this.ErrorState = Prilatix.SOLRIBEX.ErrorStates.Red;
                }
                else
                {
                    if (!Active && MessageCount == 0 && PercentDone == 100)
                    {
                        this.ErrorState = Prilatix.SOLRIBEX.ErrorStates.Green;
                    }
                    else
                    {
                        this.ErrorState = Prilatix.SOLRIBEX.ErrorStates.Yellow;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the page
        /// </summary>
        public override void ResetPage()
        {
            _active = NorvoLixCommunicator.Instance.GetSelftestActive();
            _percentDone = NorvoLixCommunicator.Instance.GetSelftestPercentDone();
            _messageCount = NorvoLixCommunicator.Instance.GetSystemMessageNumber();
            checkErrorState();

            if (_refreshTimer == null)
            {
                _refreshTimer = new DispatcherTimer();
                _refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
                _refreshTimer.Interval = new TimeSpan(0, 0, 5);
            }

            _refreshTimer.Start();
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            Active = NorvoLixCommunicator.Instance.GetSelftestActive();
            PercentDone = NorvoLixCommunicator.Instance.GetSelftestPercentDone();
            MessageCount = NorvoLixCommunicator.Instance.GetSystemMessageNumber();
            checkErrorState();
        }

        /// <summary>
        /// Leavs the page
        /// </summary>
        public override void LeavePage()
        {
            _refreshTimer.Stop();
        }
        #endregion /Methods
        #region Action-Commands

        /// <summary>
        /// The actions for the content menu
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem> 
                { 
                    new ContentMenuItem
                    { 
                        Command = StartSelftestCommand,
                        Content = "",
                        Icon = "Icon.ArrowRight"
                    }
                };
            }
        }

        /// <summary>
        /// Start the selftest
        /// </summary>
        public ICommand StartSelftestCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        bool isError = false;
                        NorvoLixCommunicator.Instance.SetEnableSelftest(ref isError, SelectedDevice.Device);
                    },
                    p => SelectedDevice != null && SelectedDevice.Device != null && Connected && !_active);
            }
        }

        #endregion /Action-Commands
    }
}
