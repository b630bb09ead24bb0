/*
 * Runs a factory reset on the selected device, but only after the user has set an acceptance flag.
 * The store command first stops any measurement. On a worker thread it then requests the reset and
 * polls until the device state check returns false or a retry limit runs out. It then reboots the
 * device, records success or error in Transfer and publishes a navigation event back to the start
 * page. ResetPage clears the acceptance, so each visit to the page needs a fresh confirmation.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for performing a factory reset
    /// </summary>
    public class FactoryResetViewModel : NorvoLixViewModelBase
    {
        #region Properties

        /// <summary>
        /// Backing field for the AcceptReset property
        /// </summary>
        private bool _acceptReset;

        /// <summary>
        /// Gets or sets the acceptReset
        /// </summary>
        public bool AcceptReset
        {
            get { return _acceptReset; }
            set
            {
                _acceptReset = value;
                // Raised so the bound control shows the value. The command's CanExecute reads the
                // backing field, so the store command stays disabled until this is true and the
                // device is connected.
                OnPropertyChanged("AcceptReset");
            }
        }

        #endregion /Properties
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
                        Command = StoreCommand,
                        Content = "",
                        Icon = "Icon.UploadDevice"
                    }
                };
            }
        }

        /// <summary>
        /// Performs the factory reset
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Stop measurment (if any active)                        
                        Prilatix.NorvoLix.Communication.NorvoLixCommunicator.Instance.StopMeasurement();

                        // Set on the UI thread before the worker starts, so the page shows the
                        // transfer in progress at once.
                        Transfer = TransferState.Running;
                        OnPropertyChanged(null);

                        Thread t = new Thread(() =>
                        {
                            Logger.GetLogger(this, "FactoryReset").Debug("Initiating factory reset");

                            // Start Factory Reset
                            bool isError = false;
                            // isError is shared by the reset request, the state polling and the
                            // reboot, so any of them can turn the result into Error.
                            NorvoLixCommunicator.Instance.SetFactoryDefs(ref isError, SelectedDevice.Device);

                            // Wait until Factory Reset is completed
                            int loops = 20;
                            // Repeats while GetFactoryDefsState returns true, at most 20 times
                            // with a 500 ms pause each, which is about 10 seconds of waiting. When
                            // the limit runs out, the code carries on to the reboot anyway.
                            while (loops > 0 && NorvoLixCommunicator.Instance.GetFactoryDefsState(ref isError, SelectedDevice.Device))
                            {
                                Thread.Sleep(500);
                                loops--;
                            }

                            // Reboot device
                            Logger.GetLogger(this, "FactoryReset").Debug("Rebooting device " + SelectedDevice.Device);
                            // The reboot is requested whether the loop ended because of the device
                            // state or because of the limit.
                            NorvoLixCommunicator.Instance.RebootDevice(ref isError, SelectedDevice.Device);
                            Logger.GetLogger(this, "FactoryReset").Debug("Device rebooted");

                            OnPropertyChanged(null);

                            // In both the error and the success case, navigation to the start page
                            // with Reset set follows after Transfer has been set.
                            if (isError)
                            {
                                Transfer = TransferState.Error;
                                Logger.GetLogger(this, "FactoryReset").Debug("Factory reset completed with errors.");
                            }
                            else
                            {
                                Transfer = TransferState.Success;
                                Logger.GetLogger(this, "FactoryReset").Debug("Factory reset sucessfully completed.");
                            }

                            // Goto device page
                            _eventAggregator.PublishEvent<GotoPage>(new GotoPage() { Page = NorvoLixPage.Start, Reset = true }, true);
                        });
                        t.Start();
                    },
                    p => _acceptReset && Connected);
            }
        }

        #endregion /Action-Commands

        #region Override from NorvoLixViewModelBase

        /// <summary>
        /// Resets this page
        /// </summary>
        public override void ResetPage()
        {
            // Only the acceptance is reset, which disables the store command until the user
            // confirms again.
            _acceptReset = false;
        }

        #endregion /Override from NorvoLixViewModelBase

    }
}
