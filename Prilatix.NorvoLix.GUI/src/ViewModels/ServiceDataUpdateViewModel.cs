/*
 * Lets a user enter factory service data for the selected device and write it to the device:
 * serial number, production date, article number and WA number. Each value except the WA number
 * has a second confirmation entry. The values live in one BlueEPlus object that is prefilled with
 * fixed identity constants. ResetPage loads the values from the device. The write command is
 * enabled only while IsDataConfirmationOk passes: every entry must match its confirmation, the WA
 * number rule must hold and the production date must be in range. WriteServiceDataToDevice asks
 * the user before it sends the data on a background thread and then returns to the overview page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class ServiceDataUpdateViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// ResetPage compares the device's article number with this string; any other value sends
        /// the user away to the updater page with an error.
        /// </summary>
        private const string EmptyArticleNumber = "4294967295";
        /// <summary>
        /// These constants are copied into _blueEPlus in SetupUpdateModel, and no property exposes
        /// them for editing.
        /// </summary>
        private const byte DatasetVersion = 1;
        private const int Family = 1;
        private const int CustomerOptionCode = 0;
        private const int ProductionPlant = 19200;
        private const long Revision = 1;

        private readonly DateTime _defaultProductionDate;
        private readonly DateTime _earliestProductionDate;
        /// <summary>
        /// Kept for the page, though the write path calls NorvoLixCommunicator.Instance directly.
        /// </summary>
        private readonly NorvoLixCommunicator _communicator = NorvoLixCommunicator.Instance;
        private readonly DateTime _latestProductionDate;

        private ContentMenuItem _writeDataToDevice;
        private RelayCommand _writeDataToDeviceCommand;

        private BlueEPlus _blueEPlus;

        /// <summary>
        /// SetupUpdateModel runs first because the command built in SetupContentMenuItems has a
        /// predicate that reads _blueEPlus through IsDataConfirmationOk.
        /// </summary>
        public ServiceDataUpdateViewModel()
        {
            SetupUpdateModel();
            SetupContentMenuItems();
            // The default production date lies one day before the earliest allowed date, so a
            // fallback date never passes IsProductionDateValid.
            _defaultProductionDate = new DateTime(2014, 12, 31);
            _earliestProductionDate = new DateTime(2015, 1, 1);
            _latestProductionDate = new DateTime(2017, 3, 24);
        }

        private void SetupUpdateModel()
        {
            _blueEPlus = new BlueEPlus
            {
                DatasetVersion = DatasetVersion,
                DeviceFamily = Family,
                CustomerOptionCode = CustomerOptionCode,
                ProductionPlant = ProductionPlant,
                DeviceRevision = Revision
            };
        }

        private void SetupContentMenuItems()
        {
            // The command is created here once and reused by every call to Actions.
            _writeDataToDevice = new ContentMenuItem
            {
                Command = WriteDateToDeviceCommand,
                Content = Properties.Resources.FLASH_SERVICE_DATA,
                Icon = "Icon.Update"
            };
        }

        #region getter & setter

        #region serialNumber

        public int SerialNumber
        {
            get { return _blueEPlus.SerialNumberDeviceId; }
            set
            {
                // Zero and negative values are dropped without notice, so the previous serial
                // number stays.
                if (value <= 0)
                    return;
                _blueEPlus.SerialNumberDeviceId = value;
                OnPropertyChanged("SerialNumber");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region serialNumberConfirmation

        private int _serialNumberConfirmation;

        public int SerialNumberConfirmation
        {
            get { return _serialNumberConfirmation; }
            set
            {
                if (value <= 0) return;
                _serialNumberConfirmation = value;
                OnPropertyChanged("SerialNumberConfirmation");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region productionDate

        public DateTime ProductionDate
        {
            get { return _blueEPlus.ProductionDate; }
            set
            {
                // The last update and last maintenance dates are set to the production date, so
                // writing the service data sets all three dates on the device to the same day.
                _blueEPlus.ProductionDate = value;
                _blueEPlus.LastUpdate = value;
                _blueEPlus.LastMaintenance = value;
                OnPropertyChanged("ProductionDate");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region productionDateConfirmation

        private DateTime _initialProductionDate;
        private DateTime _productionDateConfirmation;

        public DateTime ProductionDateConfirmation
        {
            get
            {
                return _productionDateConfirmation;
            }
            set
            {
                _productionDateConfirmation = value;
                OnPropertyChanged("ProductionDateConfirmation");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region articleNumber

        public string ArticleNumber
        {
            get
            {
                if (_blueEPlus.ArticleNo == null)
                    _blueEPlus.ArticleNo = string.Empty;
                return _blueEPlus.ArticleNo;
            }
            set
            {
                _blueEPlus.ArticleNo = value;
                // SetVariant reads the fourth character, so an article number of fewer than four
                // characters throws. Only an ArgumentException from the mapper is caught.
                SetVariant();
                OnPropertyChanged("ArticleNumber");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region articleNumberConfirmation

        private string _articleNumberConfirmation;

        public string ArticleNumberConfirmation
        {
            get
            {
                if (_articleNumberConfirmation == null)
                    _articleNumberConfirmation = string.Empty;
                return _articleNumberConfirmation;
            }
            set
            {
                _articleNumberConfirmation = value;
                OnPropertyChanged("ArticleNumberConfirmation");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #region waNumberInput

        private string _waNumberConfirmation;

        public string WaNumber
        {
            get { return _blueEPlus.WaNumber; }
            set
            {
                _blueEPlus.WaNumber = value;

                OnPropertyChanged("WaNumber");
                IsDataConfirmationOk();
            }
        }

        public string WaNumberConfirmation
        {
            get
            {
                if (_waNumberConfirmation == null)
                    _waNumberConfirmation = string.Empty;
                return _waNumberConfirmation;
            }
            set
            {
                _waNumberConfirmation = value;
                OnPropertyChanged("WaNumberConfirmation");
                IsDataConfirmationOk();
            }
        }

        #endregion

        #endregion

        #region commands

        public ICommand WriteDateToDeviceCommand
        {
            get
            {
                // The command is built lazily and cached. It can run only when no transfer is in
                // progress and all confirmations hold.
                return _writeDataToDeviceCommand ??
                       (_writeDataToDeviceCommand = new RelayCommand(o => { WriteServiceDataToDevice(); },
                           o => !(Progress || !IsDataConfirmationOk())));
            }
        }

        #endregion

        public override List<ContentMenuItem> Actions
        {
            get { return new List<ContentMenuItem> {_writeDataToDevice}; }
        }

        public override void ResetPage()
        {
            Transfer = TransferState.None;

            // The article number and its confirmation are both filled from the device, so they
            // match right after a reset.
            ArticleNumber = SelectedDevice.ArtcileNo;
            ArticleNumberConfirmation = SelectedDevice.ArtcileNo;

            // The error state and page change do not stop the rest of the reset, so the remaining
            // fields are still loaded.
            if (ArticleNumber != null && !ArticleNumber.Equals(EmptyArticleNumber))
            {
                TransferResult = Resources.DisplayDataNotEmpty;
                Transfer = TransferState.Error;
                _eventAggregator.PublishEvent(new GotoPage {Page = NorvoLixPage.Updater});
            }

            // A serial number of zero or less from the device is ignored by both setters, so
            // earlier entries stay in place.
            SerialNumber = SelectedDevice.Device.SerialNumberDeviceId;
            SerialNumberConfirmation = SelectedDevice.Device.SerialNumberDeviceId;

            try
            {
                ProductionDate = DateTime.Parse(SelectedDevice.ProductionDate);
            }
            catch (Exception)
            {
                // An unparseable device date falls back to the default.
                ProductionDate = _defaultProductionDate;
            }
            try
            {
                ProductionDateConfirmation = DateTime.Parse(SelectedDevice.ProductionDate);
            }
            catch (Exception)
            {
                // The fallback for the confirmation is one day later than the fallback for the
                // date. For example, if both parses fail, the date and its confirmation differ by
                // one day, so the user must enter both before the write is enabled.
                ProductionDateConfirmation = _defaultProductionDate.AddDays(1);
            }
        }

        public void WriteServiceDataToDevice()
        {
            var err = false;

            // This repeats the command's enable check before the dialogs, because the method is
            // public and can be called directly.
            if (!IsDataConfirmationOk())
            {
                new DialogService().GetNotificationDialog(Resources.serviceDataUpdatePage_ConfirmationErrorTitle,
                    Resources.serviceDataUpdatePage_ConfirmationErrorMessage);

                return;
            }

            if (!new DialogService().GetYesNoDialog(Resources.serviceDataUpdatePage_OverwriteConfirmationHeader,
                Resources.serviceDataUpdatePage_OverwriteCofirmationText))
            {
                // Declining the overwrite discards the user's entries and reloads them from the
                // device.
                ResetPage();
                return;
            }

            Progress = true;
            // The transfer runs off the UI thread. Progress disables the write command until the
            // thread clears it, and then the app navigates to the overview page with a reset.
            var thread = new Thread(() =>
            {
                NorvoLixCommunicator.Instance.UpdateServiceData(ref err, SelectedDevice.Device, _blueEPlus);
                Progress = false;
                _eventAggregator.PublishEvent(new GotoPage {Page = NorvoLixPage.Overview, Reset = true}, true);
            });
            thread.Start();
        }

        private bool IsDataConfirmationOk()
        {
            // All five checks must pass. For example, serial 1234 with confirmation 1243 fails at
            // the first check.
            if (!_blueEPlus.SerialNumberDeviceId.Equals(_serialNumberConfirmation))
                return false;
            if (!_blueEPlus.ProductionDate.Equals(_productionDateConfirmation))
                return false;
            if (!_blueEPlus.ArticleNo.Equals(_articleNumberConfirmation))
                return false;
            if (!IsWaNumberSetCorrectly())
                return false;
            if (!IsProductionDateValid())
                return false;
            return true;
        }

        /// <summary>
        ///     set the variant depending on the 4th char in the article number
        /// </summary>
        private void SetVariant()
        {
            // Example: for an article number such as "AB12", the character "2" is passed to the
            // mapper. A mapper ArgumentException selects MINICHILLER.
            var decimalFoldVal = _blueEPlus.ArticleNo[3].ToString();
            DeviceVariant foldVal;
            try
            {
                foldVal = VariantMapper.DeviceVariantFrom(decimalFoldVal);
            }
            catch (ArgumentException)
            {
                foldVal = DeviceVariant.MINICHILLER;
            }
            _blueEPlus.DeviceVariant = (int) foldVal;
        }

        /// <summary>
        ///     check if the wa number is only written, when needed
        /// </summary>
        /// <returns></returns>
        bool IsWaNumberSetCorrectly()
        {
            // A WA number must be present exactly when the article number ends in "9". For
            // example, an article number ending in "9" with an empty WA number fails, and one
            // ending in "5" with WA number "X" also fails.
            return IsWaNumberRequired() && IsWaNumberPresent() || !IsWaNumberRequired() && !IsWaNumberPresent();
        }

        bool IsWaNumberRequired()
        {
            return ArticleNumber.EndsWith("9");
        }

        bool IsWaNumberPresent()
        {
            // Whitespace-only input counts as absent.
            return !string.IsNullOrWhiteSpace(WaNumber);
        }

        bool IsProductionDateValid()
        {
            // Both range ends are inclusive.
            return ProductionDate >= _earliestProductionDate && ProductionDate <= _latestProductionDate;
        }
    }
}
