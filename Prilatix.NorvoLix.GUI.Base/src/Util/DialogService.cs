/*
 * Wraps the WPF open and save file dialogs and the application's own modal yes/no and notification
 * windows behind IDialogService, so callers get plain strings and booleans instead of dialog
 * objects. Each method builds a new dialog, shows it modally and blocks until the user closes it.
 * A cancelled dialog gives an empty array, an empty string or false rather than null. The custom
 * windows are centred on screen at a fixed 400 by 240 size.
 */
using Prilatix.NorvoLix.GUI.Base.Controls;
using System.Windows;
namespace Prilatix.NorvoLix.GUI.Base.Util
{
    /// <summary>
    /// Provide different dialogs
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Get open file dialog.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string[] GetOpenFileDialog(string title, string filter)
        {
            // CheckFileExists and CheckPathExists make the dialog refuse names that do not exist,
            // and Multiselect lets FileNames hold several paths at once.
            Microsoft.Win32.OpenFileDialog custumText = new Microsoft.Win32.OpenFileDialog
            {
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = true,
                Title = title,
                Filter = filter
            };
            if((bool)custumText.ShowDialog())
            {
                return custumText.FileNames;
            }
            // On cancel an empty array is returned, so callers can loop over the result without a
            // null check.
            return new string[] { };
        }
        /// <summary>
        /// Get save file dialog.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string GetSaveFileDialog(string title, string filter)
        {
            Microsoft.Win32.SaveFileDialog custumText = new Microsoft.Win32.SaveFileDialog();
            custumText.Title = title;
            custumText.Filter = filter;
            if ((bool)custumText.ShowDialog())
            {
                return custumText.FileName;
            }
            // Cancelling gives an empty string, so callers test for "" rather than null.
            return "";
        }
        /// <summary>
        /// Get save file dialog with proposed file name.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        /// <param name="proposedFileName"></param>
        /// <returns></returns>
        public string GetSaveFileDialog(string title, string filter, string proposedFileName)
        {
            Microsoft.Win32.SaveFileDialog custumText = new Microsoft.Win32.SaveFileDialog();
            // Setting FileName before showing pre-fills the name box; after confirmation FileName
            // holds whatever name the user finally chose.
            custumText.FileName = proposedFileName;
            custumText.Title = title;
            custumText.Filter = filter;
            if ((bool)custumText.ShowDialog())
            {
                return custumText.FileName;
            }
            return "";
        }
        public bool GetYesNoDialog(string title, string message)
        {
            var mes = new DialogWindow(title, message);
            mes.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mes.Height = 240;
            mes.Width = 400;
            mes.ShowDialog();

            // Result is read only when DialogResult is true; a window closed without setting
            // DialogResult counts as "no". Result is cast to MessageBoxResult, so the window must
            // store a value comparable to MessageBoxResult.Yes.
            if (mes.DialogResult.HasValue && mes.DialogResult.Value)
            {
                return ((MessageBoxResult)mes.Result == MessageBoxResult.Yes);
            }
            return false;
        }
        public void GetNotificationDialog(string title, string question)
        {
            // Nothing is returned; the call only blocks until the user closes the window.
            new NotificationDialogWindow(title, question)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Height = 240,
                Width = 400
            }.ShowDialog();
        }
    }
}
