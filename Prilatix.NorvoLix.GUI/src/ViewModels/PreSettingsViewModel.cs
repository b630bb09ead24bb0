/*
 * Lets the user edit the stored application settings used for service requests. ResetPage and the
 * reload command replace Settings with an object freshly loaded from SettingsManager. The view
 * edits that object in place through bindings, and the save command stores the same object back.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for configuring service requests
    /// </summary>
    public class PreSettingsViewModel : NorvoLixViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing field for the Settings property
        /// </summary>
        private Settings _settings;


        #endregion /Fields
        #region Properties

        /// <summary>
        /// Gets or sets the settings
        /// </summary>
        public Settings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                // Raised only when the whole object is replaced, so bindings reattach to the new
                // instance. Edits to the object's members do not pass through here.
                OnPropertyChanged("Settings");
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
                        // Reload and save entries. Both commands can always execute.
                        Command = ReloadSettingsCommand,
                        Content = "",
                        Icon = "Icon.Synchronize"
                    },

                    new ContentMenuItem
                    {
                        Command = SaveSettingsCommand,
                        Content = "",
                        Icon = "Icon.Save"
                    }
                };
            }
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        public ICommand SaveSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Stores whatever the bound object holds at this moment, including edits
                        // made since the last reload.
                        SettingsManager.Instance.StoreSettings(_settings);
                    },
                    p => { return true; });
            }
        }

        /// <summary>
        /// Reloads the settings
        /// </summary>
        public ICommand ReloadSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Replacing the object through the property discards unsaved edits and
                        // refreshes the bindings.
                        Settings = SettingsManager.Instance.LoadSettings();
                    },
                    p => { return true; });
            }
        }

        #endregion /Action-Commands

        #region Override from NorvoLixViewModelBase

        /// <summary>
        /// Resets this page
        /// </summary>
        public override void ResetPage()
        {
            // Each entry to the page starts from the stored settings, not from edits left over
            // from an earlier visit.
            Settings = SettingsManager.Instance.LoadSettings();
        }

        #endregion /Override from NorvoLixViewModelBase

    }
}
