/*
 * Lets the user pick a service contact from a list read out of Contacts.rml, and keeps that choice
 * in the stored application settings. ServiceContacts builds the list on its first read and caches
 * it. ResetPage and the reload command copy the stored contact from SettingsManager into
 * CurrentServiceContact. The save command writes it back by loading the current settings,
 * replacing only the contact and storing them. Headquarter is looked up in the same cached list.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for selecting the service contact
    /// </summary>
    public class ContactPrilatixViewModel : NorvoLixViewModelBase
    {
        #region Fields

        /// <summary>
        /// Null until ServiceContacts is first read. Setting it back to null through the property
        /// setter makes the next read parse the file again.
        /// </summary>
        private List<ServiceContact> _serviceContacts = null;

        private ServiceContact _currentServiceContact;

        #endregion /Fields
        #region Properties


        /// <summary>
        /// Gets the service contact
        /// </summary>
        public List<ServiceContact> ServiceContacts
        {
            get
            {
                if (_serviceContacts == null)
                {
                    // The relative file name is resolved against the process's current directory.
                    // A missing or malformed file throws out of this getter and leaves the cache
                    // null, so the next read tries again.
                    XDocument rmlDoc = XDocument.Load("Contacts.rml");

                    // Each Contact element anywhere in the document becomes one ServiceContact, in
                    // document order. A missing child element gives null for that field instead of
                    // an error. Country is the localized resource string keyed by the CountryCode
                    // text in the current culture, or null when the resource table has no such
                    // key.
                    _serviceContacts = rmlDoc.Descendants("Contact").Select(d => new ServiceContact()
                    {
                        CountryCode = d.Element("CountryCode") != null ? d.Element("CountryCode").Value : null,
                        Country = d.Element("CountryCode") != null ? Resources.ResourceManager.GetString(d.Element("CountryCode").Value, CultureInfo.CurrentCulture) : null,
                        Name = d.Element("Name") != null ? d.Element("Name").Value : null,
                        AddressLine1 = d.Element("AddressLine1") != null ? d.Element("AddressLine1").Value : null,
                        AddressLine2 = d.Element("AddressLine2") != null ? d.Element("AddressLine2").Value : null,
                        AddressLine3 = d.Element("AddressLine3") != null ? d.Element("AddressLine3").Value : null,
                        AddressLine4 = d.Element("AddressLine4") != null ? d.Element("AddressLine4").Value : null,
                        Phone = d.Element("Phone") != null ? d.Element("Phone").Value : null,
                        FreePhone = d.Element("FreePhone") != null ? d.Element("FreePhone").Value : null,
                        Fax = d.Element("Fax") != null ? d.Element("Fax").Value : null,
                        Mail = d.Element("Mail") != null ? d.Element("Mail").Value : null,
                        Website = d.Element("Website") != null ? d.Element("Website").Value : null,
                    }).ToList();
                }
                return _serviceContacts;
            }
            set { _serviceContacts = value; }
        }



        #endregion /Properties

        #region Methods

        public override void ResetPage()
        {
            // Reloads from storage every time the page is reset, so a selection that was not saved
            // is discarded.
            CurrentServiceContact = SettingsManager.Instance.LoadSettings().ServiceContact;
        }

        public ServiceContact CurrentServiceContact
        {
            get { return _currentServiceContact; }
            set
            {
                _currentServiceContact = value;
                // Raised so bound selectors update when ResetPage or the reload command replace
                // the value.
                OnPropertyChanged("CurrentServiceContact");
            }
        }

        public ServiceContact Headquarter
        {
            get
            {
                // List.Find returns the first contact whose code equals "country_de" exactly, or
                // null when none matches. Reading this property also triggers the lazy file load.
                return ServiceContacts.Find(x => x.CountryCode == "country_de");
            }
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
                        // Two menu entries, reload and save, each bound to a newly created command
                        // every time Actions is read.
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
                        // Loading the stored settings first and changing only ServiceContact
                        // leaves every other stored setting as it was.
                        Settings settings = SettingsManager.Instance.LoadSettings();
                        settings.ServiceContact = _currentServiceContact;
                        SettingsManager.Instance.StoreSettings(settings);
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
                        // Same as ResetPage: any unsaved selection is replaced by the stored
                        // contact.
                        CurrentServiceContact = SettingsManager.Instance.LoadSettings().ServiceContact;
                    },
                    p => { return true; });
            }
        }

        #endregion /Action-Commands
    }
}
