/*
 * Backs a test window whose XAML bindings resolve against the window itself. It exposes a single
 * HintOverlay toggle that notifies bound controls whenever it is set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Prilatix.NorvoLix.GUI.Base.Annotations;

namespace Prilatix.NorvoLix.GUI.Test
{
  /// <summary>
  /// Interaction logic for IconsTestWindow.xaml
  /// </summary>
  public partial class IconsTestWindow : Window, INotifyPropertyChanged
  {
    private bool _hintOverlay;

    public IconsTestWindow()
    {
      this.InitializeComponent();
      // Pointing DataContext at the window lets XAML bindings to HintOverlay find this property.
      this.DataContext = this;
    }

    public bool HintOverlay
    {
      get => this._hintOverlay;
      set
      {
        this._hintOverlay = value;
        this.OnPropertyChanged();
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      // The handler is copied to a local before the null check, so the check and the call see the
      // same delegate.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged((object) this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
