/*
 * Wraps a file path for binding, together with a name-only view derived from it, and defines
 * ordering and equality over the path. The ordering operators, Compare, == and != compare paths
 * ordinally, ignoring case. Equals(object), GetHashCode and the comparer's Equals and GetHashCode
 * use the exact string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Prilatix.NorvoLix.GUI.Base;

namespace Prilatix.NorvoLix.GUI.ViewModels.SubViewModels
{
  public class TextFileModel : NorvoLixViewModelBase, IEqualityComparer<TextFileModel>, IComparer<TextFileModel>
  {
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    private string _filename;

    public string FileName
    {
      get => this._filename;
      set
      {
        this._filename = value;
        this.OnPropertyChanged(nameof (FileName));
        // DisplayFileName has no backing field and is computed from the path on each read, so it
        // is announced here or bound views would keep showing the old name.
        this.OnPropertyChanged(nameof (DisplayFileName));
      }
    }

    /// <summary>
    /// For example, "C:\logs\run.txt" yields "run.txt", and a null path yields null.
    /// </summary>
    public string DisplayFileName => Path.GetFileName(this._filename);

    protected bool Equals(TextFileModel other) => string.Equals(this._filename, other._filename);

    public override bool Equals(object obj)
    {
      // The runtime types must match exactly, so an instance of a derived type never equals a base
      // instance, even when both hold the same path.
      return !(obj is null) && (object.ReferenceEquals((object) this, obj) || !(obj.GetType() != this.GetType()) && this.Equals((TextFileModel) obj));
    }

    public override int GetHashCode()
    {
      return this.FileName != null ? this.FileName.GetHashCode() : 0;
    }

    public int Compare(TextFileModel x, TextFileModel y)
    {
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase);
    }

    public bool Equals(TextFileModel x, TextFileModel y)
    {
      return x.FileName.Equals(y.FileName);
    }

    public int GetHashCode(TextFileModel obj)
    {
      return (object) obj != null ? obj.FileName.GetHashCode() : 0;
    }

    public static bool operator <(TextFileModel x, TextFileModel y)
    {
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) < 0;
    }

    public static bool operator >(TextFileModel x, TextFileModel y)
    {
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) > 0;
    }

    public static bool operator ==(TextFileModel x, TextFileModel y)
    {
      if ((object) x is null && (object) y is null)
        return true;
      // Both being null has already returned true. The XOR returns false when exactly one side is
      // null; otherwise "A.txt" == "a.txt" is true because case is ignored.
      return !((object) x is null ^ (object) y is null) && string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) == 0;
    }

    public static bool operator !=(TextFileModel x, TextFileModel y)
    {
      // When y is null, the result is true only if x is non-null.
      if ((object) y is null)
        return !((object) x is null);
      if ((object) x is null)
        return true;
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) != 0;
    }

    public static bool operator >=(TextFileModel x, TextFileModel y)
    {
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public static bool operator <=(TextFileModel x, TextFileModel y)
    {
      return string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase) <= 0;
    }
  }
}
