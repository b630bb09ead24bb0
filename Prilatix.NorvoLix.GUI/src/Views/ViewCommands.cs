using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.Views
{
    /// <summary>
    /// Attached properties that hand view events to view-model commands: Loaded runs its command
    /// when the element is loaded (ViewLoadedCommand), SelectionChanged runs its command with the
    /// selector's SelectedItem whenever the selection changes (ReportListViewSelectionChanged,
    /// FirmwarelistSelectionChangedCommand).
    /// </summary>
    public static class ViewCommands
    {
        /// <summary>
        /// Only the command is stored here. OnLoadedChanged hooks the Loaded event when a non-null
        /// command is set.
        /// </summary>
        public static readonly DependencyProperty LoadedProperty =
            DependencyProperty.RegisterAttached("Loaded", typeof(ICommand), typeof(ViewCommands),
                new PropertyMetadata(null, OnLoadedChanged));

        public static readonly DependencyProperty SelectionChangedProperty =
            DependencyProperty.RegisterAttached("SelectionChanged", typeof(ICommand), typeof(ViewCommands),
                new PropertyMetadata(null, OnSelectionChangedChanged));

        public static ICommand GetLoaded(DependencyObject element)
        {
            return (ICommand)element.GetValue(LoadedProperty);
        }

        public static void SetLoaded(DependencyObject element, ICommand value)
        {
            element.SetValue(LoadedProperty, value);
        }

        public static ICommand GetSelectionChanged(DependencyObject element)
        {
            return (ICommand)element.GetValue(SelectionChangedProperty);
        }

        public static void SetSelectionChanged(DependencyObject element, ICommand value)
        {
            element.SetValue(SelectionChangedProperty, value);
        }

        private static void OnLoadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An element that is not a FrameworkElement keeps the value but never runs the
            // command.
            if (d is FrameworkElement element)
            {
                // Removing before adding keeps at most one handler per element when the command is
                // reassigned, and a null command leaves none. Removing a handler that was never
                // added does nothing.
                element.Loaded -= OnLoaded;
                if (e.NewValue != null)
                {
                    element.Loaded += OnLoaded;
                }
            }
        }

        private static void OnSelectionChangedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On anything but a Selector the property is stored and never acted on.
            if (d is Selector selector)
            {
                selector.SelectionChanged -= OnSelectionChanged;
                if (e.NewValue != null)
                {
                    selector.SelectionChanged += OnSelectionChanged;
                }
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The current command is read when the event fires and gets a null parameter. Loaded
            // can fire again when the element is reattached, and the command then runs again.
            Execute(GetLoaded((DependencyObject)sender), null);
        }

        private static void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the selector's own event counts; selection changes bubbling up from inner
            // lists are not this selector's.
            if (ReferenceEquals(sender, e.OriginalSource))
            {
                var selector = (Selector)sender;
                // SelectedItem is null when the selection is cleared, and that null goes to
                // CanExecute and Execute.
                Execute(GetSelectionChanged(selector), selector.SelectedItem);
            }
        }

        private static void Execute(ICommand command, object parameter)
        {
            // A null command or a false CanExecute skips the call without notice. CanExecute gets
            // the same parameter as Execute.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
