/*
 * Chooses the axis label template from the time range shown. When the axis belongs to a graph
 * series whose From–To range is shorter than one day, labels use "HourMinuteSecond". Every other
 * case, including items that do not match, uses "DateDayTime".
 */
using Infragistics.Controls.Charts;
using Prilatix.NorvoLix.GUI.Base.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class XAxisLableSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element == null)
            {
                return null;
            }

            if (item is AxisItemDataContext && ((AxisItemDataContext)item).Axis.DataContext is SeriesDataContext)
            {
                GraphSeries series = ((SeriesDataContext)((AxisItemDataContext)item).Axis.DataContext).OuterContext as GraphSeries;

                if (series != null)
                {
                    // From 08:00 to 20:00 is 12 hours, which is below the limit, so labels show
                    // the time only. A range of exactly 24 hours falls through to the date format.
                    if (series.To.Subtract(series.From) < new TimeSpan(1, 0, 0, 0))
                    {
                        return element.TryFindResource("HourMinuteSecond") as DataTemplate;
                    }
                }

                return element.TryFindResource("DateDayTime") as DataTemplate;
            }

            return element.TryFindResource("DateDayTime") as DataTemplate;
        }
    }
}
