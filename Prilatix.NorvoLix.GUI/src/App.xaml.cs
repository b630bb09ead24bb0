using System.Windows;

namespace Prilatix.NorvoLix.GUI
{
    /// <summary>
    /// The program: App.xaml opens the main window, whose view model creates the pages and shows
    /// the start page, which looks for units.
    /// </summary>
    public partial class App : Application
    {
    }
}
