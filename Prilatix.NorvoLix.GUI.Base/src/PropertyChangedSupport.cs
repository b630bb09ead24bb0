using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prilatix.NorvoLix.GUI.Base
{
    /// <summary>
    /// Base for bindable objects. OnPropertyChanged is public because view models also raise it on
    /// items they hold; null refreshes every binding.
    /// </summary>
    public class PropertyChangedSupport : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
