/*
 * Picks the template for a chart series: alarm series get the "PointSeries" resource, and numeric
 * or any other series get "LineSeries", found from the container.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class SeriesTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(Object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, because element is used below without a
            // null check.
            FrameworkElement element = container as FrameworkElement;

            if (item is NumericDataSeries)
            {
                return element.TryFindResource("LineSeries") as DataTemplate;
            }

            if (item is AlarmDataSeries)
            {
                return element.TryFindResource("PointSeries") as DataTemplate;
            }

            return element.TryFindResource("LineSeries") as DataTemplate;
        }
    }
}
