/*
 * Shows the selected device's assembly instructions as an XPS document and offers zooming, a one-
 * or two-page layout and saving the matching PDF. File names are built from a fixed relative
 * directory plus a resource name that differs between cooling devices and other devices. Zoom
 * requests go through trigger properties that pulse true and then false, so the view reacts to the
 * change notification. The layout button flips MaxPageAcross between 1 and 2 and swaps its own
 * icon.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class AssemblyInstructionsViewModel : NorvoLixViewModelBase
    {
        #region Fields

        private bool _increaseZoomTrigger;
        private int _maxPageAcross = 1;
        private bool _decreaseZoomTrigger;
        private ContentMenuItem _item;
        /// <summary>
        /// The path is relative, so it is resolved against the process's current working directory.
        /// </summary>
        private static string _instructionsBaseDir = @".\Docs\assin\";

        #endregion

        #region Properties

        public FixedDocumentSequence AssemblyInstrution 
        {
            get
            {
                // The XPS file is opened again on every read; which file is opened depends on the
                // selected device.
                XpsDocument doc = new XpsDocument(FilenameWithExtension("xps"), FileAccess.Read);
                return doc.GetFixedDocumentSequence();
            }
        }

        public bool IncreaseZoomTrigger
        {
            get
            {
                return _increaseZoomTrigger;
            }
            set
            {
                // Raising the change first with true and then with false gives the view a rising
                // edge each time. The property is left false, so the next set raises it again.
                _increaseZoomTrigger = value;
                OnPropertyChanged("IncreaseZoomTrigger");
                _increaseZoomTrigger = false;
                OnPropertyChanged("IncreaseZoomTrigger");
            }
        }

        /// <summary>
        /// Raises no change notification; only the zoom-in command's can-execute reads it.
        /// </summary>
        public bool CanZoomIn { get; set; }

        public bool DecreaseZoomTrigger
        {
            get
            {
                return _decreaseZoomTrigger;
            }
            set
            {
                // Same true-then-false pulse as IncreaseZoomTrigger.
                _decreaseZoomTrigger = value;
                OnPropertyChanged("DecreaseZoomTrigger");
                _decreaseZoomTrigger = false;
                OnPropertyChanged("DecreaseZoomTrigger");
            }
        }

        public bool CanZoomOut { get; set; }

        public int MaxPageAcross
        {
            get
            {
                return _maxPageAcross;
            }
            set
            {
                _maxPageAcross = value;

                // The icon shows the layout the button switches to: one page across shows the
                // double-page icon, two across shows the single-page icon. Item must already
                // exist, as it does once Actions has been read.
                Item.Icon = MaxPageAcross == 1 ? "Icon.DoublePage" : "Icon.SinglePage";
                OnPropertyChanged("MaxPageAcross");
            }
        }

        public ContentMenuItem Item 
        { 
            get
            {
                return _item;
            }
            set 
            {
                _item = value;
                OnPropertyChanged("Item");
            }
        }

        #endregion

        #region Commands

        #region Actions

        public override List<ContentMenuItem> Actions 
        {
            get 
            {
                // The toggle item is created once and kept so MaxPageAcross can later change its
                // icon; the other items are rebuilt on every read.
                if (_item == null)
                {
                    _item = new ContentMenuItem
                    {
                        Command = new RelayCommand((o) =>
                        {
                            // Toggles between 1 and 2, and any value other than 1 goes to 1.
                            MaxPageAcross = MaxPageAcross == 1 ? 2 : 1;
                        }, (p) =>
                         {
                             return true;
                         }),
                        Icon = "Icon.DoublePage"
                    };
                }

                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = new RelayCommand((o) =>
                        {
                            IncreaseZoomTrigger = true;
                        }, (p) =>
                         {
                             return CanZoomIn;
                         }),
                        Icon = "Icon.ZoomIn"
                    },
                    new ContentMenuItem
                    {
                        Command = new RelayCommand((o) =>
                        {
                            DecreaseZoomTrigger = true;
                        }, (p) =>
                         {
                             return CanZoomOut;
                         }),
                        Icon = "Icon.ZoomOut"
                    },
                    Item,
                    new ContentMenuItem 
                    {
                        Command = new RelayCommand((o)=> {
                            SaveFile();
                        }, (p) => {
                            return true;
                        }),
                        Icon="Icon.Save"
                    }
                };
            }
        }

        #endregion

        /// <summary>
        /// Copies the PDF version of the instructions to a path the user chooses; Success is set
        /// only if the written file's length equals the number of bytes read.
        /// </summary>
        private void SaveFile()
        {
            Transfer = TransferState.Running;
            IDialogService dialogServ = new DialogService();
            string result = dialogServ.GetSaveFileDialog(Resources.assemblyInstructions_saveFileDialogTitle, Resources.saveFileDialog_savePdfFilterText);
            if (string.IsNullOrEmpty(result))
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                byte[] sourceFile = File.ReadAllBytes(FilenameWithExtension("pdf"));
                File.WriteAllBytes(result, sourceFile);

                // A length mismatch falls through to Error without a log entry, just like an
                // exception, which is logged first.
                if(new FileInfo(result).Length == sourceFile.Length)
                {
                    Transfer = TransferState.Success;
                    return;
                }
            }
            catch(Exception ex)
            {
                Logger.GetLogger(this,"SafeFile").ErrorFormat("Failed to save file to {0}.\n{1}", result, ex);
            }

            Transfer = TransferState.Error;
        }

        private string FilenameWithExtension(string extension)
        {
            // Cooling devices use one resource name and every other device uses the other; for
            // example, the extension "pdf" gives .\Docs\assin\ followed by that name and .pdf.
            if (_selectedDevice.IsCoolingDevice())
            {
                return string.Format(@"{0}{1}.{2}", _instructionsBaseDir, Resources.assemblyInstructions_fileNameWithoutExtension, extension);
            } else
            {
                return string.Format(@"{0}{1}.{2}", _instructionsBaseDir, Resources.assemblyInstructionsMc_fileNameWithoutExtension, extension);
            }
        }

        #endregion
    }
}
