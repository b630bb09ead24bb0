/*
 * Each item of ItemsSource gets a new ContentMenuButton as its container, unless the item already
 * is one. For ContentMenuItem items, the button's Command, Content and IconKey are bound to the
 * item's Command, Content and Icon, so changes the item notifies reach the button. Items of other
 * types get a plain button without these bindings.
 */
namespace Prilatix.SOLRIBEX.ContentMenuPanel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Shows a page's actions (a list of <see cref="ContentMenuItem"/> as ItemsSource) as a row of buttons.
    /// </summary>
    public class ContentMenu : ItemsControl
    {
        static ContentMenu()
        {
            // Points the default style key at this type, so the theme style keyed by ContentMenu
            // is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentMenu), new FrameworkPropertyMetadata(typeof(ContentMenu)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentMenuButton();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ContentMenuButton;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base call sets the item itself as the button's content; the Content binding
            // below then replaces it.
            base.PrepareContainerForItemOverride(element, item);
            if (element is ContentMenuButton button && item is ContentMenuItem)
            {
                button.SetBinding(Button.CommandProperty, new Binding(nameof(ContentMenuItem.Command)) { Source = item });
                button.SetBinding(ContentControl.ContentProperty, new Binding(nameof(ContentMenuItem.Content)) { Source = item });
                button.SetBinding(ContentMenuButton.IconKeyProperty, new Binding(nameof(ContentMenuItem.Icon)) { Source = item });
            }
        }
    }
}
