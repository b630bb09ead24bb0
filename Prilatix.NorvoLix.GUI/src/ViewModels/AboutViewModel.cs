/*
 * Supplies the About view with version, build and contact text and with update controls. Each text
 * property caches its value in a static field on first read, so every instance shares values
 * computed once from the executing assembly's attributes and file. The download command uses the
 * event aggregator to ask the rest of the application to open the update page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.SOLRIBEX.ContentMenuPanel;


namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// View Model with the UI state of the About View
    /// </summary>
    public class AboutViewModel : NorvoLixViewModelBase
    {

        /// <summary>
        /// Static caches filled lazily by the properties below; null means the value has not been
        /// computed yet.
        /// </summary>
        private static string assemblyVersion;

        private static Version executingAssemblyVersion;

        private static string compileDate;

        private static string versionAuthor;

        private static string adress1;

        private static string adress2;

        private static string emailAdress;

        private static Visibility _buttonHide = Visibility.Hidden;

        public string AssemblyVersion => assemblyVersion ?? (assemblyVersion =
                                             $"{((AssemblyTitleAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title} {Assembly.GetExecutingAssembly().GetName().Version.Major}.{Assembly.GetExecutingAssembly().GetName().Version.Minor}");


        public Version ExecutingAssemblyVersion => executingAssemblyVersion ??
            (executingAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version);

        /// <summary>
        /// Uses the creation time of the assembly file on disk, formatted as year-month-day, so the
        /// shown value depends on when that file was written.
        /// </summary>
        public string CompileDate => compileDate ?? (compileDate =$"{File.GetCreationTime(Assembly.GetExecutingAssembly().Location):yyyy-MM-dd}");

        public string VersionAuthor => versionAuthor ?? (versionAuthor = ((AssemblyCompanyAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company);

        public string Adress1 => adress1 ?? (adress1 = "Musterstraße 1");

        public string Adress2 => adress2 ?? (adress2 = "D-00000 Musterstadt");

        public string EmailAdress => emailAdress ?? (emailAdress = "info@vendor.example");

        public Visibility UpdateButtonVisible
        {
            get
            {
                return Visibility.Collapsed;
            }
            set
            {
                _buttonHide = value;
                OnPropertyChanged("UpdateButtonVisible");

            }
        }

        public Visibility UpdateLabelVisible => Visibility.Collapsed;

        /// <summary>
        /// Derives the hidden state from IsNewVersionAvailable, then raises change notifications
        /// for both visibility properties so bound views re-read them.
        /// </summary>
        private void SetUpdateButtonAndLabelVisibility()
        {
            _buttonHide = IsNewVersionAvailable() ? Visibility.Visible : Visibility.Hidden;
            OnPropertyChanged(nameof(UpdateButtonVisible));
            OnPropertyChanged(nameof(UpdateLabelVisible));
        }

        private bool IsNewVersionAvailable()
        {
            return false;
        }

        public ICommand DownloadNorvoLixCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    _eventAggregator.PublishEvent(new GotoPage { Page = NorvoLixPage.NorvoLixUpdate });
                }
                );
            }
        }


        public override List<ContentMenuItem> Actions => null;
        public string AppName
        {
            get
            {
                return "Blue e+ Updater";
            }
        }
    }
}
