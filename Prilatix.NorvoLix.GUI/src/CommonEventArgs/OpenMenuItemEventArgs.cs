using System;

namespace Prilatix.NorvoLix.GUI.CommonEventArgs
{
    /// <summary>
    /// Asks the main window to open the main menu item with this header.
    /// </summary>
    public class OpenMenuItemEventArgs : EventArgs
    {
        public OpenMenuItemEventArgs(string header)
        {
            Header = header;
        }

        public string Header { get; }
    }
}
