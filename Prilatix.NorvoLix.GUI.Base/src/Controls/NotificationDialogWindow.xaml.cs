using System.Windows;

namespace Prilatix.NorvoLix.GUI.Base.Controls
{
    /// <summary>
    /// Shows a text until the user confirms it.
    /// </summary>
    public partial class NotificationDialogWindow : Window
    {
        public NotificationDialogWindow(string title, string text)
        {
            InitializeComponent();
            Title = title;
            DataContext = new DialogMessage(text);
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
