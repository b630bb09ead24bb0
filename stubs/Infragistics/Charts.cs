// Stand-in for the commercial Infragistics WPF chart controls (XamDataChart and friends), which
// cannot be had here. It holds only the types and members that Prilatix.NorvoLix.GUI and
// Prilatix.NorvoLix.GUI.Base use, under the same names and XAML namespace, so the program
// compiles. It draws nothing: no charting is written.
using System.Collections;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Charts")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls")]

namespace Infragistics.Controls.Charts
{
    public enum MarkerType
    {
        None
    }

    /// <summary>The chart: a control holding its series and axes.</summary>
    public class XamDataChart : Control
    {
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();
    }

    public class Legend : ContentControl
    {
    }

    public abstract class Axis : Control
    {
    }

    public class CategoryDateTimeXAxis : Axis
    {
    }

    public class NumericXAxis : Axis
    {
    }

    public class NumericYAxis : Axis
    {
    }

    /// <summary>Data context of an axis label: the axis it belongs to.</summary>
    public class AxisItemDataContext
    {
        public Axis Axis { get; set; }
    }

    public abstract class Series : Control
    {
        public IEnumerable ItemsSource { get; set; }
    }

    /// <summary>
    /// A series over evenly spaced categories. World positions run from 0 to 1 across the series'
    /// width; category i sits at i / (count - 1).
    /// </summary>
    public abstract class CategorySeries : Series
    {
        public Axis XAxis { get; set; }

        public NumericYAxis YAxis { get; set; }

        public Point ToWorldPosition(Point seriesPixel)
        {
            return new Point(ActualWidth > 0 ? seriesPixel.X / ActualWidth : 0, ActualHeight > 0 ? seriesPixel.Y / ActualHeight : 0);
        }

        public int GetPreviousOrExactIndex(Point world, bool skipUnknowns)
        {
            return Count() == 0 ? -1 : (int)System.Math.Floor(Clamp(world.X) * (Count() - 1));
        }

        public int GetNextOrExactIndex(Point world, bool skipUnknowns)
        {
            return Count() == 0 ? -1 : (int)System.Math.Ceiling(Clamp(world.X) * (Count() - 1));
        }

        public object GetItemFromSeriesPixel(Point seriesPixel)
        {
            var count = Count();
            if (count == 0)
            {
                return null;
            }
            var index = (int)System.Math.Round(Clamp(ToWorldPosition(seriesPixel).X) * (count - 1));
            return ItemsSource.Cast<object>().ElementAt(index);
        }

        private static double Clamp(double x) => x < 0 ? 0 : x > 1 ? 1 : x;

        private int Count() => ItemsSource == null ? 0 : ItemsSource.Cast<object>().Count();
    }

    public class LineSeries : CategorySeries
    {
    }

    public class PointSeries : CategorySeries
    {
    }
}

namespace Infragistics.Controls
{
    /// <summary>The range bar below a chart.</summary>
    public class XamZoombar : Control
    {
    }
}
