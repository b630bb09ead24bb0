/*
 * Lists update report files and shows the text of the selected one. Refresh runs when the view
 * loads and syncs ReportListView with RdUpdateReportManager.AvailableLogfiles. A selection change
 * stores the chosen file name, and SelectedReportText reads that file on each access. The single
 * menu action publishes a GotoPage event back to the updater page.
 */
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.Messages;
using System.Windows.Input;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prilatix.NorvoLix.GUI.ViewModels.SubViewModels;
using Prilatix.NorvoLix.Base.Firmware;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
  class ReportViewModel : NorvoLixViewModelBase
  {
    private string _selectedFileName;

    /// <summary>
    /// Recomputed on every read; an empty or whitespace name yields an empty string without calling
    /// the report manager.
    /// </summary>
    public string SelectedReportText => !string.IsNullOrWhiteSpace(_selectedFileName) ? RdUpdateReportManager.GetLogFile(_selectedFileName) : string.Empty;

    private ObservableCollection<TextFileModel> _reportListView = new ObservableCollection<TextFileModel>();
    public ObservableCollection<TextFileModel> ReportListView
    {
      get => _reportListView;
      set => _reportListView = value;
    }

    public ICommand ViewLoadedCommand
    {
      get
      {
        return new RelayCommand(o => this.Refresh(), o => true);
      }
    }

    public ICommand ReportListViewSelectionChanged
    {
      get
      {
        return new RelayCommand(ReportListSelectionChanged);
      }
    }

    public void ReportListSelectionChanged(object o)
    {
      var lview = o as TextFileModel;
      // A selection that is not a TextFileModel, such as null when the selection is cleared,
      // resets the name so the shown text goes empty.
      _selectedFileName = lview != null ? lview.FileName : string.Empty;
      OnPropertyChanged(nameof(SelectedReportText));
    }

    private void Refresh()
    {
      if (ReportListView == null)
      {
        ReportListView = new ObservableCollection<TextFileModel>();
      }

      List<TextFileModel> availableLogfiles = RdUpdateReportManager.AvailableLogfiles
          .Select(f => new TextFileModel() { FileName = f }).ToList();
      // Both differences are copied into lists before the collection changes, so the removals
      // don't affect which entries count as new.
      var removeFileModels = ReportListView.Except(availableLogfiles).ToList();
      var addFileModels = availableLogfiles.Except(ReportListView).ToList();
      foreach (var fileModel in removeFileModels)
      {
        ReportListView.Remove(fileModel);
      }
      foreach (var fileModel in addFileModels)
      {
        // Skips past entries that the new model compares less than and inserts it before the first
        // one where that is not true. A list already ordered by TextFileModel's < operator stays
        // ordered, with larger entries first.
        int i = 0;
        while (i < ReportListView.Count && fileModel < ReportListView[i])
        {
          i++;
        }
        ReportListView.Insert(i, fileModel);
      }
      // Raised after the sync so the shown text is read again, for example when the selected file
      // was removed.
      OnPropertyChanged(nameof(SelectedReportText));
    }
    #region overrides
    public override List<ContentMenuItem> Actions
    {
      get
      {
        return new List<ContentMenuItem>()
        {
           new ContentMenuItem()
                {
                    Command = new RelayCommand(o =>
                    {
                      _eventAggregator.PublishEvent<GotoPage>(new GotoPage() { Page = NorvoLixPage.Updater });

                    }),
                    Content = "Finished",
                    Icon = "Icon.ArrowLeft"
                }
        };
      }
    }
    #endregion
  }
}
