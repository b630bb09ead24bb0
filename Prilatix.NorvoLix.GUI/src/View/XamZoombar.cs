/*
 * Extends the base zoombar control with commands that switch the visual state of its repeat
 * buttons and thumb between MouseOver and Normal. Templates bind mouse events to these commands
 * and pass the element as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prilatix.NorvoLix.GUI.Base;

namespace Prilatix.NorvoLix.GUI.View
{
    public class XamZoombar : Infragistics.Controls.XamZoombar
    {
        public ICommand RepeatButtonEnterLeaveCommand
        {
            // Each read builds a new command. The parameter must be a FrameworkElement, or the
            // IsMouseOver check throws.
            get { return new RelayCommand(o => RepeatButtonEnterLeave(o)); }
        }

        public ICommand ThumbPressedCommand
        {
            get { return new RelayCommand(o => ThumbPressed(o)); }
        }
        public ICommand ThumpReleasedCommand
        {
            get { return new RelayCommand(o => ThumbReleased(o)); }
        }

        private static void RepeatButtonEnterLeave(object sender)
        {
            // Prüfen, ob sich die Maus über einer der Buttons befindet
            if ((sender as FrameworkElement).IsMouseOver)
            {
                // Oberlächenanpassung zugunsten der UserAdoption
                VisualStateManager.GoToElementState(sender as FrameworkElement, "MouseOver", true);
            }
            else
            {
                // Oberlächenanpassung zugunsten der UserAdoption
                VisualStateManager.GoToElementState(sender as FrameworkElement, "Normal", true);
            }
        }

        private static void ThumbPressed(object sender)
        {
            // Oberlächenanpassung zugunsten der UserAdoption
            VisualStateManager.GoToElementState(sender as FrameworkElement, "MouseOver", true);
        }

        /// <summary>
        /// Unlike ThumbPressed, the state is applied to the sender's Content, so the parameter must
        /// be a ContentControl whose content is a FrameworkElement.
        /// </summary>
        private static void ThumbReleased(object sender)
        {
            // Oberlächenanpassung zugunsten der UserAdoption
            VisualStateManager.GoToElementState((sender as ContentControl).Content as FrameworkElement, "Normal", true);
        }
    }
}
