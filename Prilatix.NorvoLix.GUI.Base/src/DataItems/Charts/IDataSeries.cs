/*
 * Contract for a chart series exposing its points as a settable observable collection.
 */
namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
  using System.Collections.ObjectModel;

  public interface IDataSeries
  {
    ObservableCollection<DataPointBase> Values { get; set; }
  }
}
