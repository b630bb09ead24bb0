/*
 * Keeps a XamDataChart's series in step with a collection by building one series per item in
 * ItemsSource from SeriesTemplate, or from the template SeriesTemplateSelector picks. Each series
 * gets a SeriesDataContext holding its item, the chart and a binding to this element's
 * OuterContext. Changing Owner, ItemsSource or the selector triggers a full rebuild, as does any
 * CollectionChanged event from the source. A rebuild is Clear, which removes CategorySeries and
 * any axes past the third, followed by UpdateFromCollection. Nothing is built until Owner is set.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Controls.Charts;
using Prilatix.NorvoLix.GUI.Base.Annotations;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public partial class SeriesBindingInfo : FrameworkElement, INotifyPropertyChanged
    {
        public static DependencyProperty OwnerProperty = DependencyProperty.Register("Owner", typeof(XamDataChart), typeof(SeriesBindingInfo),
                new PropertyMetadata(null,
                    (o, e) =>
                    {
                        (o as SeriesBindingInfo).OnOwnerChanged(e);
                    }));

        public XamDataChart Owner
        {
            get { return (XamDataChart)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        public static DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SeriesBindingInfo),
                new PropertyMetadata(null,
                    (o, e) =>
                    {
                        (o as SeriesBindingInfo).OnItemsSourceChanged(e);
                    }));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static DependencyProperty SeriesTemplateProperty = DependencyProperty.Register("SeriesTemplate", typeof(DataTemplate), typeof(SeriesBindingInfo),
                new PropertyMetadata(null,
                    (o, e) =>
                    {
                        (o as SeriesBindingInfo).OnSeriesTemplateChanged(e);
                    }));

        public DataTemplate SeriesTemplate
        {
            get { return (DataTemplate)GetValue(SeriesTemplateProperty); }
            set { SetValue(SeriesTemplateProperty, value); }
        }

        public static DependencyProperty SeriesTemplateSelectorProperty = DependencyProperty.Register("SeriesTemplateSelector", typeof(DataTemplateSelector), typeof(SeriesBindingInfo),
                new PropertyMetadata(null,
                    (o, e) =>
                    {
                        (o as SeriesBindingInfo).OnSeriesTemplateSelectorChanged(e);
                    }));

        public DataTemplateSelector SeriesTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(SeriesTemplateSelectorProperty); }
            set { SetValue(SeriesTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Clears the series built for the old collection and unsubscribes from it so its later
        /// changes stop triggering rebuilds. It then subscribes to the new collection and builds
        /// its series.
        /// </summary>
        protected void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            Clear();
            if (e.OldValue != null)
            {
                UnRegCollection(e.OldValue as IEnumerable);
                CleanChartAxis();
            }
            if (e.NewValue != null)
            {
                RegCollection(e.NewValue as IEnumerable);
                UpdateFromCollection(e.NewValue as IEnumerable);
            }
        }

        private void CleanChartAxis()
        {
            if (Owner == null)
                return;
            // Walks backwards so each removal leaves the indices still to be visited unchanged.
            // With five axes it removes index 4 and then 3, keeping the first three.
            for (int i = Owner.Axes.Count - 1; i > 2; i--)
            {
                Owner.Axes.RemoveAt(i);
            }
        }

        /// <summary>
        /// The change callback is empty because the value reaches series through bindings set in
        /// OnOwnerChanged and AddItem.
        /// </summary>
        public static DependencyProperty OuterContextProperty = DependencyProperty.Register("OuterContext", typeof(object), typeof(SeriesBindingInfo),
                new PropertyMetadata(null,
                    (o, e) =>
                    {

                    }));

        public object OuterContext
        {
            get { return GetValue(OuterContextProperty); }
            set { SetValue(OuterContextProperty, value); }
        }

        protected void OnSeriesTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }
        /// <summary>
        /// A new selector may choose different templates, so every series is rebuilt.
        /// </summary>
        protected void OnSeriesTemplateSelectorChanged(DependencyPropertyChangedEventArgs e)
        {
            Clear();
            UpdateFromCollection(ItemsSource);
        }

        private void OnOwnerChanged(DependencyPropertyChangedEventArgs e)
        {
            // Makes this element's own DataContext follow its OuterContext property.
            SetBinding(DataContextProperty, new Binding("OuterContext") { Source = this });
            Clear();
            UpdateFromCollection(ItemsSource);
        }

        private void Clear()
        {
            if (Owner == null)
                return;
            // Only CategorySeries are removed, so other series on the chart survive a rebuild. The
            // matches are copied out first because removing from Series while enumerating it would
            // break the enumeration.
            var seriesList = Owner.Series.Where(s => s is CategorySeries).ToArray();
            var arraySeries = new CategorySeries[seriesList.Count()];
            seriesList.CopyTo(arraySeries, 0);
            foreach (var series in arraySeries)
            {
                Owner.Series.Remove(series);
            }
            CleanChartAxis();
        }

        private void UpdateFromCollection(IEnumerable collection)
        {
            // With no Owner there is nothing to add to; OnOwnerChanged reruns this once a chart is
            // assigned.
            if (collection == null || Owner == null)
                return;
            foreach (var item in collection)
            {
                AddItem(item);
            }
        }

        private void AddItem(object item)
        {
            // The selected template is written back into SeriesTemplate, so after a rebuild that
            // property holds the last template chosen. A null choice skips the item and leaves
            // SeriesTemplate unchanged.
            if (SeriesTemplateSelector != null)
            {
                var newSeriesTemplate = SeriesTemplateSelector.SelectTemplate(item, Owner);
                if (newSeriesTemplate == null)
                    return;
                SeriesTemplate = newSeriesTemplate;
            }
            if (SeriesTemplate == null)
                return;
            // LoadContent creates a fresh instance on each call. A template whose root is not a
            // Series adds nothing for that item.
            var newSeries = SeriesTemplate.LoadContent() as Series;
            if (newSeries != null)
            {
                var context = new SeriesDataContext()
                {
                    Item = item,
                    Owner = Owner
                };
                // Lets the series reach this element's OuterContext through its own data context.
                BindingOperations.SetBinding(context, SeriesDataContext.OuterContextProperty, new Binding("OuterContext") { Source = this });
                newSeries.DataContext = context;
                Axis xAxis = null;
                Axis yAxis = null;
                // GetAxes may leave either axis null; only the axes it returns are given the
                // context and attached.
                GetAxes(newSeries, ref xAxis, ref yAxis);
                if (xAxis != null)
                {
                    UpdateAxis(context, xAxis);
                }
                if (yAxis != null)
                {
                    UpdateAxis(context, yAxis);
                }
                Owner.Series.Add(newSeries);
            }
        }

        /// <summary>
        /// Requires Owner.Axes to hold at least two axes, or the indexing throws. Because the first
        /// two axes are repointed on every call, after a rebuild they carry the context of the last
        /// item added. The Contains check adds an axis instance only once, even when several series
        /// share it.
        /// </summary>
        private void UpdateAxis(SeriesDataContext context, Axis axis)
        {
            Owner.Axes[0].DataContext = context;
            Owner.Axes[1].DataContext = context;
            axis.DataContext = context;
            if (!Owner.Axes.Contains(axis))
            {
                Owner.Axes.Add(axis);
            }
        }

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Implementation of INotifyPropertyChanged

        private void RegCollection(IEnumerable collection)
        {
            if (collection is INotifyCollectionChanged notifyCollection)
            {
                notifyCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(SeriesBindingInfo_CollectionChanged);
            }
        }

        private void UnRegCollection(IEnumerable collection)
        {
            if (collection is INotifyCollectionChanged notifyCollection)
            {
                // Removal works because a new delegate for the same method on the same instance
                // compares equal to the one added.
                notifyCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(SeriesBindingInfo_CollectionChanged);
            }
        }

        /// <summary>
        /// Every kind of change, including add, remove and reset, rebuilds all series instead of
        /// applying just the changed items.
        /// </summary>
        void SeriesBindingInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Owner == null)
                return;
            Clear();
            UpdateFromCollection(ItemsSource);
        }
    }
}
