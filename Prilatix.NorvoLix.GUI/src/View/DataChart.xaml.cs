using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts;

namespace Prilatix.NorvoLix.GUI.View
{
    public partial class DataChart : UserControl
    {
        public static readonly DependencyProperty ChartActualWidthProperty =
                        DependencyProperty.Register("ChartActualWidth", typeof(double), typeof(DataChart));

        public static readonly DependencyProperty NonChartContentProperty =
                        DependencyProperty.Register("NonChartContent", typeof(object), typeof(DataChart));

        /// <summary>
        /// ChartActualWidth stays at its default of zero in the designer, because the width
        /// listener below is never attached there.
        /// </summary>
        public DataChart()
        {
            this.InitializeComponent();

            // Do not load your data at design time.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) { return; }

            //Listen out for the Chart changing size and relay any changes
            DependencyPropertyDescriptor.FromProperty(ActualWidthProperty, typeof(XamDataChart)).AddValueChanged(this.xmDataChart, this.OnActualWidthChanged);
        }

        /// <summary>
        /// The 'ChartActualWidth' dependency property is temporarily bound to the chart's actual width.
        /// This is used to bind to chart's actual width temporarily as you can not bind directly because the chart width is internal.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void OnActualWidthChanged(object sender, EventArgs e)
        {
            // Copies the chart's width into ChartActualWidth so bindings see every change, e.g.
            // 640.0 after a resize.
            SetActualWidth(this.xmDataChart.ActualWidth);
        }

        /// <summary>
        /// Read-only to callers; only SetActualWidth writes it, keeping the chart the single source
        /// of the value.
        /// </summary>
        public double ChartActualWidth
        {
            get
            {
                return (double)GetValue(ChartActualWidthProperty);
            }
        }

        private void SetActualWidth(double value)
        {
            SetValue(ChartActualWidthProperty, value);
        }

        public object NonChartContent
        {
            get { return this.GetValue(NonChartContentProperty); }
            set { this.SetValue(NonChartContentProperty, value); }
        }
    }
}
