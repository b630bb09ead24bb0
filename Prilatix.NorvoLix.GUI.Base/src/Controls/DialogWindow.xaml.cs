using System.Windows;

namespace Prilatix.NorvoLix.GUI.Base.Controls
{
    /// <summary>
    /// Yes/No question. Result holds the MessageBoxResult of the button pressed; both buttons
    /// close the window with DialogResult true, closing it otherwise leaves Result at None.
    /// </summary>
    public partial class DialogWindow : Window
    {
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        public DialogWindow(string title, string message)
        {
            InitializeComponent();
            Title = title;
            DataContext = new DialogMessage(message);
        }

        private void OnYes(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            DialogResult = true;
        }

        private void OnNo(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            DialogResult = true;
        }
    }
}
