/*
 * When the attached IsVisible value changes, the handler first removes any overlay it stored
 * earlier for the element, then, if the new value is true, creates a ToolTipAdorner, adds it to
 * the element's adorner layer and keeps it in a private attached property. Keeping it there lets
 * the next change find and remove exactly that adorner, so this code leaves at most one overlay
 * per element in the layer. The adorner hosts one Border holding a TextBlock as its only visual
 * child. It measures the Border without limits and places it directly under the element.
 */
namespace Prilatix.SOLRIBEX.Adorners
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Attached IsVisible: true puts an overlay over the element's adorner layer, false takes it away.
    /// For a <see cref="ToolTipToggleButton"/> the overlay shows its ToolTip* text, colours, margin and size.
    /// </summary>
    public static class Adorners
    {
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(Adorners), new FrameworkPropertyMetadata(false, OnIsVisibleChanged));

        /// <summary>
        /// Private attached slot for the adorner added to this element; it is the only link
        /// OnIsVisibleChanged has to the overlay it must remove later.
        /// </summary>
        private static readonly DependencyProperty OverlayProperty =
            DependencyProperty.RegisterAttached("Overlay", typeof(Adorner), typeof(Adorners));

        public static bool GetIsVisible(UIElement element)
        {
            return (bool)element.GetValue(IsVisibleProperty);
        }

        public static void SetIsVisible(UIElement element, bool value)
        {
            element.SetValue(IsVisibleProperty, value);
        }

        private static void OnIsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as UIElement;
            var layer = element == null ? null : AdornerLayer.GetAdornerLayer(element);
            // GetAdornerLayer gives null when no adorner layer is found above the element, for
            // example before it is in a visual tree. The change is then dropped and nothing is
            // shown, even though IsVisible stays true, until the value changes again.
            if (layer == null)
            {
                return;
            }
            var overlay = (Adorner)element.GetValue(OverlayProperty);
            // Removing first means a change to true always starts with a fresh adorner, and a
            // change to false leaves none.
            if (overlay != null)
            {
                layer.Remove(overlay);
                element.ClearValue(OverlayProperty);
            }
            if ((bool)e.NewValue)
            {
                overlay = new ToolTipAdorner(element);
                layer.Add(overlay);
                element.SetValue(OverlayProperty, overlay);
            }
        }

        /// <summary>
        /// Shows the tooltip text in a border just below the adorned element.
        /// </summary>
        private class ToolTipAdorner : Adorner
        {
            private readonly Border _border;

            public ToolTipAdorner(UIElement adornedElement) : base(adornedElement)
            {
                var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
                _border = new Border { Child = text };
                // The bindings with Source = button follow later changes to text, colours and
                // margin. Width and height are copied only once, so later changes to them miss an
                // overlay already shown. A value of 0 or less leaves the Border sized by its text.
                if (adornedElement is ToolTipToggleButton button)
                {
                    text.SetBinding(TextBlock.TextProperty, new Binding("ToolTipText") { Source = button });
                    text.SetBinding(TextBlock.ForegroundProperty, new Binding("ToolTipForeground") { Source = button });
                    _border.SetBinding(Border.BackgroundProperty, new Binding("ToolTipBackground") { Source = button });
                    _border.SetBinding(FrameworkElement.MarginProperty, new Binding("ToolTipMargin") { Source = button });
                    if (button.ToolTipWidth > 0)
                    {
                        _border.Width = button.ToolTipWidth;
                    }
                    if (button.ToolTipHeight > 0)
                    {
                        _border.Height = button.ToolTipHeight;
                    }
                }
                else
                {
                    // Other elements show their ToolTip only when it is a string, copied once; any
                    // other ToolTip leaves the text null.
                    text.Text = (adornedElement as FrameworkElement)?.ToolTip as string;
                }
                // Together with VisualChildrenCount and GetVisualChild, this puts the Border in
                // the visual tree; without it the Border is never measured or drawn.
                AddVisualChild(_border);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index)
            {
                return _border;
            }

            /// <summary>
            /// Infinite space lets the Border take its natural size and ignores the constraint; the
            /// text wraps only when a ToolTipWidth is set.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                _border.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return _border.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                // The top of the Border sits at the element's height, so on a 30-high element it
                // starts 30 below the element's top, and ToolTipMargin moves it further.
                _border.Arrange(new Rect(new Point(0, AdornedElement.RenderSize.Height), _border.DesiredSize));
                return finalSize;
            }
        }
    }
}
