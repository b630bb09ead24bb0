/*
 * A toggle button that carries a tooltip's text, brushes, margin and size as dependency
 * properties, so they can be set and bound from XAML. Each click flips a private flag and passes
 * it, with this button, to Adorners.Adorners.SetIsVisible. The click handler is attached in the
 * constructor.
 */
namespace Prilatix.SOLRIBEX
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class ToolTipToggleButton : ToggleButton
    {
        /// <summary>
        /// These properties are registered without metadata, so unset values are the type defaults:
        /// null for the brushes and the text, a zero Thickness for the margin, and 0.0 for the
        /// height and width.
        /// </summary>
        public static readonly DependencyProperty ToolTipForegroundProperty =
            DependencyProperty.Register("ToolTipForeground", typeof(Brush), typeof(ToolTipToggleButton));

        public static readonly DependencyProperty ToolTipBackgroundProperty =
            DependencyProperty.Register("ToolTipBackground", typeof(Brush), typeof(ToolTipToggleButton));

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(ToolTipToggleButton));

        public static readonly DependencyProperty ToolTipMarginProperty =
            DependencyProperty.Register("ToolTipMargin", typeof(Thickness), typeof(ToolTipToggleButton));

        public static readonly DependencyProperty ToolTipHeightProperty =
            DependencyProperty.Register("ToolTipHeight", typeof(double), typeof(ToolTipToggleButton));

        public static readonly DependencyProperty ToolTipWidthProperty =
            DependencyProperty.Register("ToolTipWidth", typeof(double), typeof(ToolTipToggleButton));

        /// <summary>
        /// Starts false, so the first click passes true. It is kept apart from IsChecked, so
        /// setting IsChecked in code does not change it.
        /// </summary>
        private bool _show;

        static ToolTipToggleButton()
        {
            // Makes WPF look up a default style keyed by this type instead of the inherited
            // ToggleButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTipToggleButton), new FrameworkPropertyMetadata(typeof(ToolTipToggleButton)));
        }

        public ToolTipToggleButton()
        {
            // Only user clicks reach this handler, so the flag follows clicks and not other
            // changes to the toggle state.
            this.Click += this.ShowPopup;
        }

        public Brush ToolTipForeground
        {
            get
            {
                return (Brush)this.GetValue(ToolTipForegroundProperty);
            }
            set
            {
                this.SetValue(ToolTipForegroundProperty, value);
            }
        }

        public Brush ToolTipBackground
        {
            get
            {
                return (Brush)this.GetValue(ToolTipBackgroundProperty);
            }
            set
            {
                this.SetValue(ToolTipBackgroundProperty, value);
            }
        }

        public string ToolTipText
        {
            get
            {
                return (string)this.GetValue(ToolTipTextProperty);
            }
            set
            {
                this.SetValue(ToolTipTextProperty, value);
            }
        }

        public Thickness ToolTipMargin
        {
            get
            {
                return (Thickness)this.GetValue(ToolTipMarginProperty);
            }
            set
            {
                this.SetValue(ToolTipMarginProperty, value);
            }
        }

        public double ToolTipHeight
        {
            get
            {
                return (double)this.GetValue(ToolTipHeightProperty);
            }
            set
            {
                this.SetValue(ToolTipHeightProperty, value);
            }
        }

        public double ToolTipWidth
        {
            get
            {
                return (double)this.GetValue(ToolTipWidthProperty);
            }
            set
            {
                this.SetValue(ToolTipWidthProperty, value);
            }
        }

        private void ShowPopup(object sender, RoutedEventArgs e)
        {
            // Flips the flag on each click: true on the first, false on the second, and so on.
            this._show = !this._show;
            Adorners.Adorners.SetIsVisible(this, this._show);
        }
    }
}
