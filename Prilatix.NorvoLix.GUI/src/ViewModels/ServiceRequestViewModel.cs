/*
 * Builds and sends a service enquiry for the selected device, optionally with a spare-part list
 * received through the event aggregator. ResetPage loads the stored settings and clears any
 * spare-part request. A RequestSparePartList event then attaches its parts to those settings. The
 * send command runs on a worker thread: it copies the user's message into the settings, serializes
 * them and packs device data and settings into a temporary zip file. It then posts both to a web
 * service and reports the outcome through TransferResult and Transfer.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.EventAggregator;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Helper;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel requestung a service enquiry
    /// </summary>
    public class ServiceRequestViewModel : NorvoLixViewModelBase, ISubscriber<RequestSparePartList>
    {
        #region Fields
        /// <summary>
        /// The requested spare parts, if this is a request for spare parts
        /// </summary>
        private StaticDeviceInformation _spareParts = null;

        /// <summary>
        /// Contact cache filled the same lazy way as on the contact page. It is null until its
        /// first read.
        /// </summary>
        private List<ServiceContact> _serviceContacts = null;

        /// <summary>
        /// Backing field for the Settings property
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// Backing field for the Message property
        /// </summary>
        private string _message;

        #endregion /Fields
        #region Properties

        /// <summary>
        /// Is this a request for spare parts
        /// </summary>
        public bool SparePartRequest
        {
            // True only after a spare-part event has arrived, and only until the next ResetPage.
            get { return _spareParts != null; }
        }

        /// <summary>
        /// Gets the service contact
        /// </summary>
        public List<ServiceContact> ServiceContacts
        {
            get
            {
                if (_serviceContacts == null)
                {
                    // The relative file name is resolved against the current directory. Load or
                    // parse errors propagate to whoever reads the property.
                    XDocument rmlDoc = XDocument.Load("Contacts.rml");

                    // Makes one ServiceContact per Contact element. Missing child elements become
                    // null fields, and Country is the resource string for the CountryCode in the
                    // current culture.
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

        /// <summary>
        /// Gets or sets the settings
        /// </summary>
        public Settings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                OnPropertyChanged("Settings");
            }
        }

        /// <summary>
        /// Gets or sets the Message
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        #endregion /Properties

        #region Methods

        /// <summary>
        /// Resets the page
        /// </summary>
        public override void ResetPage()
        {
            // Loaded fresh on every reset, so spare-part flags forced by an earlier event do not
            // carry over unless the event arrives again.
            Settings = SettingsManager.Instance.LoadSettings();

            _spareParts = null;
        }

        /// <summary>
        /// Handles spare-part requests from the event aggregator. It writes into the loaded
        /// settings object, so ResetPage must have run first. If ResetPage runs again afterwards,
        /// the spare-part request is dropped.
        /// </summary>
        public void OnEventHandler(RequestSparePartList e)
        {
            _spareParts = e.SpareParts;

            // Force include spare parts
            _settings.IncludeSparepartRequest = true;
            // Attaching the parts to the settings makes them part of both serialized copies sent
            // with the request.
            _settings.RequestedSpareParts = _spareParts;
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
                        // The only menu entry. It can execute whenever a device is selected and
                        // does not check the Connected flag.
                        Command = SendRequestCommand,
                        Content = "",
                        Icon = "Icon.Send"
                    }
                };
            }
        }

        /// <summary>
        /// Sends the service request
        /// </summary>
        public ICommand SendRequestCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Set before the worker starts. The worker later sets Error or Success
                        // once it finishes.
                        Transfer = TransferState.Running;
                        OnPropertyChanged(null);


                        Thread t = new Thread(() =>
                        {
                            // Write message to settings
                            _settings.Message = _message;

                            // Declared outside the try so that finally can close whichever stream
                            // is held when an exception occurs.
                            MemoryStream deviceData = null;
                            try
                            {
                                // Serialize settings
                                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                                // The settings are serialized twice, after the user's message has
                                // been copied in. This text copy becomes the XmlData field of the
                                // request, and a second copy goes into the zip below.
                                StringWriter serializedSettings = new StringWriter();
                                serializer.Serialize(serializedSettings, _settings);

                                // Prepare data
                                string filePath = Path.GetTempFileName();
                                // The archive is written into the temporary file named above. It
                                // is completed when this using block ends, before the web call
                                // reads the file path.
                                using (ZipArchive zip = ZipFile.Open(filePath, ZipArchiveMode.Update))
                                {
                                    ZipArchiveEntry deviceEntry = zip.CreateEntry("device.xml");
                                    deviceEntry.LastWriteTime = DateTimeOffset.Now;
                                    // Device data arrives from the communicator as a MemoryStream.
                                    // WriteTo copies the stream's whole contents whatever its
                                    // current position.
                                    deviceData = NorvoLixCommunicator.Instance.GetDeviceAsXmlString(SelectedDevice.Device);
                                    using (Stream deviceEntryStream = deviceEntry.Open())
                                        deviceData.WriteTo(deviceEntryStream);

                                    ZipArchiveEntry settingsEntry = zip.CreateEntry("request.xml");
                                    settingsEntry.LastWriteTime = DateTimeOffset.Now;
                                    // The device stream is closed and the variable reused for the
                                    // serialized settings, so finally has only one stream left to
                                    // close.
                                    deviceData.Close();
                                    deviceData = new MemoryStream();
                                    serializer.Serialize(deviceData, _settings);
                                    using (Stream settingsEntryStream = settingsEntry.Open())
                                        deviceData.WriteTo(settingsEntryStream);
                                }

                                // Send
                                NorvoLixWebRequest request = new NorvoLixWebRequest();
                                request.Token = "<API_TOKEN>";
                                // The sender fields come from the edited settings. The recipient
                                // is the mail of the chosen service contact, so with no contact
                                // set this step throws into the catch below.
                                request.SenderCompany = _settings.Company;
                                request.SenderName = _settings.Name;
                                request.SenderEmail = _settings.Mail;
                                request.Message = _settings.Message;
                                request.ServiceHubEmail = _settings.ServiceContact.Mail;
                                request.XmlData = serializedSettings.ToString();
                                request.BinaryFilePath = filePath;
                                // The address comes from the ServiceRequestAddress app setting,
                                // with a built-in default when that key is absent.
                                request.CallWebService(System.Configuration.ConfigurationManager.AppSettings["ServiceRequestAddress"] ?? "http://203.0.113.10/api/enquiry");
                            }
                            catch (Exception ex)
                            {
                                // Any failure while building or sending is logged, shown to the
                                // user with its message and reported as Error. The return skips
                                // the success lines, while finally still closes the stream.
                                Logger.GetLogger(this, "SendServiceRequest").Error("Could not send settings", ex);
                                TransferResult = Resources.RequestNotSent + " " + ex.Message;
                                Transfer = TransferState.Error;
                                return;
                            }
                            finally
                            {
                                if (deviceData != null)
                                    deviceData.Close();
                            }

                            // Reached only when no exception occurred during packing or sending.
                            TransferResult = Resources.RequestSent;
                            Transfer = TransferState.Success;
                        });
                        t.Start();
                    },
                    p => SelectedDevice != null && SelectedDevice.Device != null);
            }
        }

        #endregion /Action-Commands
    }
}
