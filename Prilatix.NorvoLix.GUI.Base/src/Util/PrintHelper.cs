/*
 * Prints one of two application pages. It loads a FixedDocument template from a XAML file, binds
 * it to a new print-data object and sends it to a printer the user picks. Page values other than
 * Overview and DeviceInformation return at once without printing. Any failure while loading or
 * printing is logged together with the template path and is not rethrown.
 */
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Prilatix.NorvoLix.Base.Diagnostics;
using System.IO;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public class PrintHelper
    {
        /// <summary>
        /// Static, so it is shared by all instances and keeps the path from the most recent call.
        /// </summary>
        private static string fixPath;
        private FixedDocument _fixedDocument;
        private object DataContext;
        private string printName;

        public void DoThePrint(NorvoLixPage riPage)
        {
            switch(riPage)
            {
                case NorvoLixPage.Overview:
                    // The path is relative, so it is resolved against the process's current
                    // working directory.
                    fixPath = @".\Templates\OverviewPrintTemplate.xaml";
                    DataContext = new PrintDataOverview();
                    printName = Prilatix.NorvoLix.Language.Resources.NorvoLixPage_Overview;
                    break;
                case NorvoLixPage.DeviceInformation:
                    fixPath = @".\Templates\DeviceInformationPrintTemplate.xaml";
                    DataContext = new PrintDataDeviceInformation();
                    printName = Prilatix.NorvoLix.Language.Resources.NorvoLixPage_DeviceInformation;
                    break;
                default:
                    return;
            }

            try
            {
                FileStream file = File.OpenRead(fixPath);
                file.Position = 0;

                XamlReader reader = new XamlReader();

                // If the template's root is not a FixedDocument the cast gives null, the next line
                // throws, and the catch block logs the error.
                _fixedDocument = reader.LoadAsync(file) as FixedDocument;
                _fixedDocument.DataContext = DataContext;

                PrintDialog printDialog = new PrintDialog();
                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;

                var result = printDialog.ShowDialog();

                if (result == true)
                {
                    // printName becomes the job description shown in the print queue.
                    printDialog.PrintDocument(_fixedDocument.DocumentPaginator, printName);
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "PrintFile").ErrorFormat("Failed to print file {0}.\n{1}", fixPath, ex);
            }
        }
    }
}
