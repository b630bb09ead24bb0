/*
 * Setting IconKey turns Icon into a dynamic resource reference to that key, so Icon takes the
 * resource found from the button's place in the tree and follows it when that resource changes.
 * ContentMenu binds IconKey to each item's Icon string.
 */
namespace Prilatix.SOLRIBEX.ContentMenuPanel
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The button of one <see cref="ContentMenuItem"/>: IconKey names the icon resource, Icon holds it.
    /// </summary>
    public class ContentMenuButton : Button
    {
        public static readonly DependencyProperty IconKeyProperty =
            DependencyProperty.Register("IconKey", typeof(string), typeof(ContentMenuButton), new FrameworkPropertyMetadata(null, OnIconKeyChanged));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(ContentMenuButton));

        static ContentMenuButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentMenuButton), new FrameworkPropertyMetadata(typeof(ContentMenuButton)));
        }

        public string IconKey
        {
            get { return (string)GetValue(IconKeyProperty); }
            set { SetValue(IconKeyProperty, value); }
        }

        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        private static void OnIconKeyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var button = (ContentMenuButton)sender;
            // A null or empty key clears Icon, which also drops the resource reference set by an
            // earlier key. A key with no matching resource leaves Icon null without an error.
            if (string.IsNullOrEmpty((string)e.NewValue))
            {
                button.ClearValue(IconProperty);
            }
            else
            {
                button.SetResourceReference(IconProperty, e.NewValue);
            }
        }
    }
}
