/*
 * Bundles a data item, an outer context object and an owning XamDataChart as dependency
 * properties, so each can be set through data binding. Their change callbacks are empty, so
 * setting a value only stores it.
 */
using Infragistics.Controls.Charts;
using System.Windows;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public class SeriesDataContext : DependencyObject
    {
        public static DependencyProperty ItemProperty = DependencyProperty.Register(
           "Item",
           typeof(object),
           typeof(SeriesDataContext),
           new PropertyMetadata(null, (o, e) => { }));

        public static DependencyProperty OuterContextProperty = DependencyProperty.Register(
            "OuterContext",
            typeof(object),
            typeof(SeriesDataContext),
            new PropertyMetadata(null, (o, e) => { }));

        /// <summary>
        /// Registered with type XamDataChart, so only a chart or null can be stored; this is what
        /// allows the getter's cast.
        /// </summary>
        public static DependencyProperty OwnerProperty = DependencyProperty.Register(
            "Owner",
            typeof(XamDataChart),
            typeof(SeriesDataContext),
            new PropertyMetadata(null, (o, e) => { }));

        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        public object OuterContext
        {
            get { return GetValue(OuterContextProperty); }
            set { SetValue(OuterContextProperty, value); }
        }

        public XamDataChart Owner
        {
            get { return (XamDataChart)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty,value); }
        }
    }
}
