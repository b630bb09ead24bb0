/*
 * Shows the terms of license as an XPS fixed document with zoom, page-layout and save-as-PDF
 * actions. The license level decides which resource file name is used, with None selecting the
 * free variant. The base path stored while reading TermsOfLicense is the one the Save action later
 * checks and copies from as .pdf. Zoom requests reach the view as one-shot trigger pulses, and
 * their availability comes from CanZoomIn and CanZoomOut, which other code sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using Help = Prilatix.NorvoLix.Language.Resources;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
	class TermsOfLicenseViewModel : NorvoLixViewModelBase
	{
		#region Properties

		/// <summary>
		/// Relative folder, resolved against the process working directory.
		/// </summary>
		private const string InstructionsBaseDir = @".\Docs\teofli\";
		private string _filePathWithoutExtension;

		private System.Windows.Documents.FixedDocumentSequence _termsOfLicense;
		public System.Windows.Documents.FixedDocumentSequence TermsOfLicense
		{
			get
			{
				// Recomputed on each read, so a changed license level moves the save target even
				// though the cached document is still returned.
				_filePathWithoutExtension = (LicenseLevel.None == LicenseLevel) ?
					String.Format("{0}{1}", InstructionsBaseDir, Help.termsOfLicense_free_fileNameWithoutExtension) :
					String.Format("{0}{1}", InstructionsBaseDir, Help.termsOfLicense_fileNameWithoutExtension);
				if (File.Exists(String.Format("{0}.xps", _filePathWithoutExtension)))
				{
					// Once either branch has loaded a document, including FileNotFound.xps, it is
					// cached and reused for every later read.
					return _termsOfLicense
						?? (_termsOfLicense = new System.Windows.Xps.Packaging.XpsDocument(String.Format("{0}.xps", _filePathWithoutExtension), FileAccess.Read).GetFixedDocumentSequence());
				}
			
				Logger.GetLogger(this, "TermsOfLicense").ErrorFormat("License file not found for LicenseLevel= {0}, and language {1}.\n Fallbackfile {2}.xps not available.", LicenseLevel, CurrentUILanguage, _filePathWithoutExtension);
				return _termsOfLicense
					?? (_termsOfLicense = new System.Windows.Xps.Packaging.XpsDocument(@".\Docs\common\FileNotFound.xps", FileAccess.Read).GetFixedDocumentSequence());
			}
		}

		private bool _increaseZoomTrigger;

		public bool IncreaseZoomTrigger
		{
			get { return _increaseZoomTrigger; }
			set
			{
				// Set, notify, then reset and notify again, so bindings see a true-then-false
				// pulse and the stored value is always false afterwards.
				_increaseZoomTrigger = value;
				OnPropertyChanged("IncreaseZoomTrigger");
				_increaseZoomTrigger = false;
				OnPropertyChanged("IncreaseZoomTrigger");
			}
		}
		public bool CanZoomIn { get; set; }

		private bool _decreaseZoomTrigger;
		public bool DecreaseZoomTrigger
		{
			get { return _decreaseZoomTrigger; }
			set
			{
				_decreaseZoomTrigger = value;
				OnPropertyChanged("DecreaseZoomTrigger");
				_decreaseZoomTrigger = false;
				OnPropertyChanged("DecreaseZoomTrigger");
			}
		}
		public bool CanZoomOut { get; set; }

		private int _maxPageAcross = 1;
		public int MaxPageAcross
		{
			get { return _maxPageAcross; }
			set
			{
				// Throws if Item is still null, which means Actions must have been read first; one
				// page across shows the double-page icon and two pages show the single-page icon.
				_maxPageAcross = value;
				Item.Icon = MaxPageAcross == 1 ? "Icon.DoublePage" : "Icon.SinglePage";
				OnPropertyChanged("MaxPageAcross");
			}
		}

		private ContentMenuItem _item;
		public ContentMenuItem Item
		{
			get { return _item; }
			set
			{
				_item = value;
				OnPropertyChanged("Item");
			}
		}
		#endregion

		#region ContentMenuItems
		public override List<ContentMenuItem> Actions
		{
			get
			{
				// The layout item is created once so its icon can be changed later by
				// MaxPageAcross.
				if (_item == null)
				{
					_item = new ContentMenuItem
					{
						Command = new RelayCommand(o =>
						                           	{MaxPageAcross = MaxPageAcross == 1 ? 2 : 1;}, p => true),
						Icon = "Icon.DoublePage"
					};
				}

				// New zoom and save items on every read; Save is enabled while the .pdf for the
				// stored base path exists, and before TermsOfLicense is read that path is null, so
				// the check becomes ".pdf".
				return new List<ContentMenuItem>
				       	{
				       		new ContentMenuItem
				       			{
				       				Command = new RelayCommand(o => {IncreaseZoomTrigger = true;}, p => CanZoomIn), 
									Icon = "Icon.ZoomIn"
				       			},
				       		new ContentMenuItem
				       			{
				       				Command = new RelayCommand(o => {DecreaseZoomTrigger = true;}, p => CanZoomOut),
									Icon = "Icon.ZoomOut"
								},
							_item,
							new ContentMenuItem
				       			{
				       				Command = new RelayCommand(o => SaveFile(), 
                                    p => File.Exists(String.Format("{0}.pdf", _filePathWithoutExtension))),
									Icon = "Icon.Save"
				       			},
				       	};
			}
		}

		private void SaveFile()
		{
			// Cancelling the dialog gives a null or empty path, which sets the state back to None.
			Transfer = TransferState.Running;
			IDialogService dialogService = new DialogService();
			string filepath = dialogService.GetSaveFileDialog(Help.termsOfLicense_saveFileDialogTitle, Help.saveFileDialog_savePdfFilterText);
			if (string.IsNullOrEmpty(filepath))
			{
				Transfer = TransferState.None;
				return;
			}
			try
			{
				// Reads the whole PDF into memory and writes it out; equal lengths mean Success,
				// e.g. 5000 bytes read and 5000 on disk, while a mismatch or any exception ends as
				// Error.
				byte[] licenceArray = File.ReadAllBytes(String.Format("{0}.pdf", _filePathWithoutExtension));
				File.WriteAllBytes(filepath, licenceArray);

				var testFileInfo = new FileInfo(filepath);
				if (testFileInfo.Length == licenceArray.Length)
				{
					Transfer = TransferState.Success;
					return;
				}
			}
			catch (Exception ex)
			{
				Logger.GetLogger(this, "SaveFile").ErrorFormat("Failed to save file to {0}.\n{1}", filepath, ex);
			}
			Transfer = TransferState.Error;
		}
		#endregion
	}
}
