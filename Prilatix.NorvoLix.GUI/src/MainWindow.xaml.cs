/*
 * Relays menu commands from the view model to the main menu, and closes the selected device when
 * the window closes. The constructor subscribes to the view model's close-all and open-item
 * events, whose handlers call the menu's CloseAllItems and OpenItem. On closing, the window
 * removes the close-all handler and force-closes the device through the shared communicator,
 * logging before and after.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.ViewModels;
using Prilatix.NorvoLix.GUI.CommonEventArgs;

namespace Prilatix.NorvoLix.GUI
{
    /// <summary>
    ///  interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region constructores

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // This runs first so that AppMainMenu exists before either handler can use it.
            this.InitializeComponent();
            (this.DataContext as MainWindowViewModel).CloseAllMenuItems += this.HandleCloseAllMenuItems;
            (this.DataContext as MainWindowViewModel).OpenMenuItem += this.HandleOpenMenuItem;
        }

        #endregion

        #region ui events

        private void TestMethod(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(sender.ToString());
        }

        #endregion

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public Size Size
        {
            // Built from ActualWidth and ActualHeight, so it gives the rendered size, which is 0
            // by 0 before layout.
            get { return new Size(this.ActualWidth, this.ActualHeight); }
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (this.DataContext != null)
            {   //Unsubscribe
                (this.DataContext as MainWindowViewModel).CloseAllMenuItems -= this.HandleCloseAllMenuItems;
            }

            Logger.GetLogger(this, "Close").Info("Closing port before application is shut down.");
            NorvoLixCommunicator.Instance.ForceCloseSelectedDevice();
            Logger.GetLogger(this, "Close").Info("Done closing port.");
        }
        
        private void HandleCloseAllMenuItems(object sender, EventArgs e)
        {
            this.AppMainMenu.CloseAllItems();
        }

        private void HandleOpenMenuItem(object sender, OpenMenuItemEventArgs e)
        {
            // Null arguments or a null Header leave the menu unchanged.
            if (e?.Header != null)
            {
                this.AppMainMenu.OpenItem(e.Header);
            }
        }
    }
}
