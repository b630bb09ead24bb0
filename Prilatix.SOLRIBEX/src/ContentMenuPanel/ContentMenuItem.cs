namespace Prilatix.SOLRIBEX.ContentMenuPanel
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    /// <summary>
    /// One action of a page, shown as a button by <see cref="ContentMenu"/>: its command, its text or
    /// other content, and the resource key of its icon ("Icon.*"). Pages change Content and Icon later,
    /// so both notify.
    /// </summary>
    public class ContentMenuItem : INotifyPropertyChanged
    {
        private ICommand _command;
        private object _content;
        private string _icon;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand Command
        {
            get { return _command; }
            set { _command = value; OnPropertyChanged(); }
        }

        public object Content
        {
            get { return _content; }
            set { _content = value; OnPropertyChanged(); }
        }

        public string Icon
        {
            get { return _icon; }
            set { _icon = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
