/*
 * Drives the software update page: it downloads update files through the shared communicator,
 * shows the release notes of the newest available version and starts its installer before closing
 * the main window. The constructor builds the three menu items once from lazily created commands,
 * and Actions returns them in back, download, install order. Install stays disabled until Download
 * succeeds and sets _readyForInstallation. The update fields are static, so values loaded by
 * ShowLatestReleaseNotes are shared by every instance of this view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Properties;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
	public class NorvoLixUpdateViewModel : NorvoLixViewModelBase
	{
		private ContentMenuItem _downloadItem;
		private ContentMenuItem _backToAboutItem;
		private ContentMenuItem _installUpdateItem;
		private readonly NorvoLixCommunicator _communicator = NorvoLixCommunicator.Instance;

		public NorvoLixUpdateViewModel()
		{
			SetupContentMenuItems();
		}

		/// <summary>
		/// Reading the command properties here creates and caches the RelayCommands, so each item
		/// holds the same command instance the properties return later.
		/// </summary>
		private void SetupContentMenuItems()
		{
			_backToAboutItem = new ContentMenuItem
			{
				Command = BackToAboutCommand,
				Content = string.Empty,
				Icon = "Icon.ArrowLeft"
			};

			_downloadItem = new ContentMenuItem
			{
				Command = DownloadCommand,
				Content = Resources.UPDATES_DOWNLOAD_SOFTWARE,
				Icon = "Icon.Download"
			};

			_installUpdateItem = new ContentMenuItem
			{
				Command = InstallUpdateCommand,
				Content = Resources.UPDATES_INSTALL_SOFTWARE,
				Icon = "Icon.Update"
			};
		}

		#region CommandBindings

		private RelayCommand _backToAboutCommand;
		public ICommand BackToAboutCommand
		{
			get
			{
				return _backToAboutCommand
					?? (_backToAboutCommand = new RelayCommand(o => _eventAggregator.PublishEvent(new GotoPage {Page = NorvoLixPage.About})));
			}
		}

		private RelayCommand _downloadCommand;
		public ICommand DownloadCommand
		{
			get
			{
				return _downloadCommand
					?? (_downloadCommand = new RelayCommand(o => Download(), o => true));
			}
		}

		private RelayCommand _installUpdateCommand;
		public ICommand InstallUpdateCommand
		{
			get
			{
				// CanExecute reads _readyForInstallation, which is false until Download has
				// succeeded.
				return _installUpdateCommand
					?? (_installUpdateCommand = new RelayCommand(o => StartUpdateInstallation(), o => _readyForInstallation));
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
				       		_backToAboutItem,
				       		_downloadItem,
				       		_installUpdateItem
				       	};
			}
		}
		#endregion

		#region Properties

		public static string CallingNewVersion
		{
			get { return "NorvoLix III"; }
		}

		private static string _updateAuthor;
		public string UpdateAuthor
		{
			get
			{
				// Read once from the executing assembly's company attribute, then served from the
				// static field.
				return _updateAuthor
					?? (_updateAuthor = ((AssemblyCompanyAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof (AssemblyCompanyAttribute), false)).Company);
			}
		}

		private static Version _updateVersion;
		public Version UpdateVersion
		{
			get
			{
				return _updateVersion;
			}
		}

		private static string _updateReleaseDate;
		public string UpdateReleaseDate
		{
			get
			{
				// Until release notes are loaded this yields today's date as yyyy-MM-dd and keeps
				// that value.
				return _updateReleaseDate
					?? (_updateReleaseDate = string.Format("{0:yyyy-MM-dd}", DateTime.Today));
			}
		}

		private static string _updateReleaseNoteContent;
		public string UpdateReleaseNote
		{
			get
			{
				return _updateReleaseNoteContent ??
					   (_updateReleaseNoteContent = "");
			}
		}
		#endregion

		#region Methods

		private void Download()
		{
			Transfer = TransferState.Running;

			// A false result sets Error and leaves installation disabled.
			if (!_communicator.DownloadSoftwareFiles(false))
			{
				Transfer = TransferState.Error;
				return;
			}

			Transfer = TransferState.Success;
			_readyForInstallation = true;
		}

		public void ShowLatestReleaseNotes()
		{
			// An IndexOutOfRangeException, e.g. from ReleaseDate when the first line has fewer
			// than three words, or a TargetInvocationException is swallowed and leaves the earlier
			// values in place; other exceptions propagate.
			try
			{
				// Looks up the entry keyed by the newest version's string form and asks for notes
				// in the UI language's two-letter code, e.g. "de" for German.
				string releaseNotes = _communicator
					.AvailableSoftwareUpdates[LatestUpdateVersion().ToString()]
					.GetReleaseNotes(LatestUpdateVersion(), CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
				// All three fields are assigned before any change notification, so bindings
				// refresh with a matching set of values.
				_updateReleaseDate = ReleaseDate(releaseNotes);
				_updateReleaseNoteContent = releaseNotes;
				_updateVersion = LatestUpdateVersion();
				OnPropertyChanged("UpdateReleaseDate");
				OnPropertyChanged("UpdateReleaseNote");
				OnPropertyChanged("UpdateVersion");
			}
			catch (IndexOutOfRangeException)
			{
			}
			catch (TargetInvocationException)
			{
			}
		}

		private bool _readyForInstallation;
		private void StartUpdateInstallation()
		{
			try
			{
				Logger.GetLogger(this, "Update").InfoFormat("Initializing update to version {0}", _updateVersion);
                // The installer is the update entry's file started through ProcessStartInfo; a
                // Win32Exception from starting it is logged as a cancel and the application stays
                // open.
                new Process {StartInfo = new ProcessStartInfo(_communicator.AvailableSoftwareUpdates[LatestUpdateVersion().ToString()].InfoDataSoftwareFile)}.Start();
			}
			catch (Win32Exception)
			{
				Logger.GetLogger(this, "Update").Warn("Start of update process cancelled");
				return; // do not close the application!
			}

			Logger.GetLogger(this, "Update").Info("Update started successfully, closing current instance of NorvoLix");
			// Only reached when Start did not throw.
			Application.Current.MainWindow.Close();
		}

		private Version LatestUpdateVersion()
		{
			// Keys are parsed as Version, so the comparison is numeric per component: between
			// "3.9" and "3.10", "3.10" is the maximum, unlike plain string ordering.
			return _communicator.AvailableSoftwareUpdates.Max(update => new Version(update.Key));
		}

		private static string ReleaseDate(string releaseNotesContent)
		{
			// Takes the first line, trims trailing whitespace such as a carriage return and
			// returns its third space-separated word: "Release 3.2 X\r" gives "X". Fewer than
			// three words throws IndexOutOfRangeException.
			return releaseNotesContent.Split('\n')[0].TrimEnd(null).Split(' ')[2];
		}

		#endregion
	}
}
