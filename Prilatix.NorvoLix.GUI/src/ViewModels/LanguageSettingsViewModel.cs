/*
 * Lets the user pick a UI language and stores the choice as plain text in a selection file.
 * ResetPage fills Language from the current thread's UI culture. The save command writes whatever
 * Language holds and sets Transfer before and after the write, so the view can show progress and
 * success.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class LanguageSettingsViewModel : NorvoLixViewModelBase
    {
        private string _language;

        #region Constructor

        public LanguageSettingsViewModel() { }

        #endregion Constructor

        #region Properties

        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                OnPropertyChanged(nameof(Language));
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Rebuilt on each read, with a single save action shown with an icon and no text.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = SaveSettingsCommand,
                        Content = string.Empty,
                        Icon = "Icon.Save",
                    }
                };
            }
        }

        public ICommand SaveSettingsCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // The write runs synchronously on the calling thread, so Running and Success
                    // are set back to back. An exception from the file calls leaves Transfer at
                    // Running.
                    Transfer = TransferState.Running;

                    if (!File.Exists(Path.GetDirectoryName(FilesAndFolders.LANGUAGE_SELECTION_FILE)))
                    {
                        // Creates the selection file's folder so the write below can find it.
                        // Directory.CreateDirectory does nothing when the folder already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(FilesAndFolders.LANGUAGE_SELECTION_FILE));
                    }
                    File.WriteAllText(FilesAndFolders.LANGUAGE_SELECTION_FILE, Language);

                    Transfer = TransferState.Success;
                }, p => true);
            }
        }

        public override void ResetPage()
        {
            // Uses the IETF tag of the current UI culture as the default selection, for example
            // "de-DE" for German (Germany).
            Language = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            OnPropertyChanged(nameof(Language));
        }

        #endregion Overrides
    }
}
