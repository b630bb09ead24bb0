/*
 * Holds a progress number, an update state and a message for a progress display. Each setter
 * stores the value and raises a property change, so bound views refresh even when the same value
 * is assigned again.
 */
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
  public class ProgressViewModel : NorvoLixViewModelBase
  {
    private int _progress;
    private ErrorStates _updateState;
    private string _message;

    public int Progress
    {
      get => this._progress;
      set
      {
        this._progress = value;
        this.OnPropertyChanged(nameof (Progress));
      }
    }

    public ErrorStates UpdateState
    {
      get => this._updateState;
      set
      {
        this._updateState = value;
        this.OnPropertyChanged(nameof (UpdateState));
      }
    }

    public string Message
    {
      get => this._message;
      set
      {
        this._message = value;
        this.OnPropertyChanged(nameof (Message));
      }
    }
  }
}
