/*
 * Loads spare-part data for the selected device from an XML file and lets the user pass it on to
 * the service request page. ResetPage fills _spareParts and falls back to an empty object when the
 * file is missing or cannot be read, so SpareParts is set after any ResetPage call. The single
 * menu action navigates to the service request page and then publishes the loaded data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using System.Windows.Input;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class SparePartRequestViewModel : NorvoLixViewModelBase
    {
		#region Properties

		private StaticDeviceInformation _spareParts;
        /// <summary>
        /// This property is bound to the spare parts list of
        /// </summary>
        /// 
        
        public StaticDeviceInformation SpareParts
        {
            get { return _spareParts; }
	        set { _spareParts = value; }
        }

        /// <summary>
        /// Guards only the inner list against null; SpareParts itself must already be set, e.g. by
        /// ResetPage. True only for a non-empty list.
        /// </summary>
        public bool SparePartsAvailable
        {
            get { return (SpareParts.SpareParts != null) && (SpareParts.SpareParts.Count != 0); }
        }

        public override void ResetPage()
        {
            try
            {
                // Relative path built from the article number, e.g. article 1234 gives
                // DeviceInformations/Device_1234.rml.
                var xmlFileName = "DeviceInformations/Device_" + SelectedDevice.ArtcileNo + ".rml";
                if (File.Exists(xmlFileName))
                {
                    using (var reader = new StreamReader(xmlFileName))
                    {
                        // The using block closes the reader even when Deserialize throws, and that
                        // exception then reaches the catch below.
                        var serializer = new XmlSerializer(typeof (StaticDeviceInformation));
                        _spareParts = (StaticDeviceInformation) serializer.Deserialize(reader);
                    }
                }
                else
                {
                    // A missing file is not logged; it just yields an empty object.
                    _spareParts = new StaticDeviceInformation();
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "DeviceInformation").Error("Could not load static device information", ex);
                _spareParts = new StaticDeviceInformation(); // prevent Niullpointerexception
            }
            
        }
        #endregion

        #region ContentMenuItems
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                       	{
                       		new ContentMenuItem
                       			{
                       				Command = SendRequestCommand, 
                       				Content = "",
									Icon = "Icon.ArrowRight"
                       			}
                       	};
            }
        }

        public ICommand SendRequestCommand
        {
            get
            {
                // A new command is created on every read; CanExecute needs both SelectedDevice and
                // its Device to be non-null.
                return new RelayCommand(
                    o =>
                        {
                            // Navigation is published before the spare-part data, both with the
                            // same true flag; the data sent is the object loaded by the last
                            // ResetPage.
                            _eventAggregator.PublishEvent(new GotoPage {Page = NorvoLixPage.ServiceRequest}, true);
                            _eventAggregator.PublishEvent(new RequestSparePartList {SpareParts = _spareParts}, true);
                        },
                    p => null != SelectedDevice && null != SelectedDevice.Device);
            }
        }
        #endregion
    }
}
