using System;
using System.ComponentModel;
using Prilatix.NorvoLix.Base.Firmware;

namespace Prilatix.NorvoLix.GUI.ViewModels.SubViewModels
{
    /// <summary>
    /// One row of the firmware list: the archive file and whether the row is selected. Two entries
    /// are equal when they stand for the same file name, so a refreshed list keeps the rows (and
    /// their selection) of files that are still there. Entries order by file name.
    /// </summary>
    public class FileListViewEntry : INotifyPropertyChanged
    {
        private bool _isSelected;

        public FileListViewEntry(RdFileBase file)
        {
            File = file;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RdFileBase File { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        private string FileName => File?.InfoDataFileName;

        public static bool operator <(FileListViewEntry left, FileListViewEntry right)
        {
            return string.Compare(left.FileName, right.FileName, StringComparison.OrdinalIgnoreCase) < 0;
        }

        public static bool operator >(FileListViewEntry left, FileListViewEntry right)
        {
            return string.Compare(left.FileName, right.FileName, StringComparison.OrdinalIgnoreCase) > 0;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FileListViewEntry;
            return other != null && string.Equals(FileName, other.FileName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return FileName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(FileName);
        }
    }
}
