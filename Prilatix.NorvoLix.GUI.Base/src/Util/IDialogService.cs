/*
 * Abstracts user dialogs: the open dialog returns a string array, save returns one string, and
 * yes/no returns a bool.
 */
namespace Prilatix.NorvoLix.GUI.Base.Util
{

  public interface IDialogService
  {
    string[] GetOpenFileDialog(string title, string filter);
    string GetSaveFileDialog(string title, string filter);
    string GetSaveFileDialog(string title, string filter, string proposedFileName);
    bool GetYesNoDialog(string title, string question);
  }
}
