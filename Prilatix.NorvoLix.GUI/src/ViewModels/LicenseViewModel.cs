using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Licensing;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class LicenseViewModel : NorvoLixViewModelBase
    {
        #region members

        private bool _tolRead;
        private License _lic;
        private bool _keyOk;

        #endregion

        #region constructor

        /// <summary>
        /// Loads the stored licence and checks it at once, so key status and level are set before
        /// the page shows.
        /// </summary>
        public LicenseViewModel()
        {
            License = NorvoLixCommunicator.Instance.LoadLicense();
            LicenseLevel lvl;
            // As in the validate command, a licence that cannot be checked counts as an invalid
            // key with no level instead of letting the exception escape the constructor.
            try
            {
                KeyOk = LicenseChecker.CheckLicense(License.UserName, License.Key, out lvl);
                LicenseLevel = lvl;
            }
            catch (Exception)
            {
                LicenseLevel = LicenseLevel.None;
                KeyOk = false;
            }
        }

        #endregion

        #region interface

        public override List<ContentMenuItem> Actions => new List<ContentMenuItem>
        {
            new ContentMenuItem
            {
                Command = CheckLicense,
                Content = Resources.menu_generic_validateLabel,
                Icon = "Icon.Validate"
            }
        };

        #region properties

        /// <summary>
        /// Gets or sets the license.
        /// </summary>
        /// <value>The license.</value>
        public License License
        {
            get => _lic;
            set
            {
                _lic = value;
                // A null name raises change for every property, so name, key and derived values
                // update together.
                OnPropertyChanged((string)null);
            }
        }

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        /// <value>The User Name.</value>
        public string Name
        {
            get => License.UserName;
            set
            {
                // Input is trimmed before storing; a null value throws.
                License.UserName = value.Trim();
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Gets or sets the licence password.
        /// </summary>
        /// <value>The licence password.</value>
        public string Key
        {
            get => License.Key;
            set
            {
                License.Key = value.Trim();
                OnPropertyChanged(nameof(Key));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [TOL read].
        /// </summary>
        /// <value><c>true</c> if [TOL read]; otherwise, <c>false</c>.</value>
        public bool TOLRead
        {
            get => _tolRead;
            set
            {
                _tolRead = value;
                OnPropertyChanged(nameof(TOLRead));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [key ok].
        /// </summary>
        /// <value><c>true</c> if [key ok]; otherwise, <c>false</c>.</value>
        public bool KeyOk
        {
            get => _keyOk;
            private set
            {
                _keyOk = value;
                OnPropertyChanged(nameof(KeyOk));
                // KeyNotOk is derived from KeyOk and has no setter, so its change must be raised
                // here too.
                OnPropertyChanged(nameof(KeyNotOk));
            }
        }

        /// <summary>
        /// Gets the inverse of KeyOk.
        /// </summary>
        /// <value>The key not ok.</value>
        public bool KeyNotOk => !KeyOk;

        /// <summary>
        /// Gets the check license command.
        /// </summary>
        /// <value>The check license command.</value>
        public ICommand CheckLicense
        {
            get
            {
                return new RelayCommand(o =>
                {
                    LicenseLevel lvl;
                    // A failing check is treated as an invalid key with level None instead of
                    // letting the exception reach the UI.
                    try { 
                        KeyOk = LicenseChecker.CheckLicense(License.UserName, License.Key, out lvl);
                        LicenseLevel = lvl;
                    }
                    catch (Exception)
                    {
                        LicenseLevel = LicenseLevel.None;
                        KeyOk = false;
                    }
                    if (KeyOk)
                    {
                        // The licence is stored only after a successful check.
                        NorvoLixCommunicator.Instance.StoreLicense(License);
                    }
                }, p =>
                {
                    // Validation needs TOLRead set and both user name and key filled in.
                    return TOLRead && !String.IsNullOrEmpty(License.UserName) && !String.IsNullOrEmpty(License.Key);
                });
            }
        }
        /// <summary>
        /// Gets or sets the license level.
        /// </summary>
        /// <value>The LicenseLevel.</value>
        public override LicenseLevel LicenseLevel
        {
            get => _licLevel;
            set {
                // Only a real change is published, so subscribers are not notified when the level
                // stays the same.
                if(_licLevel != value)
                {
                    _licLevel = value;
                    _eventAggregator.PublishEvent(new LicenseLevelChanged { LicenseLevel = _licLevel });
                    OnPropertyChanged(nameof(LicenseLevel));
                }
            }
        }

        #endregion

        #endregion
    }
}
