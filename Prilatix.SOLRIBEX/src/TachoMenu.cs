using System.Windows.Controls;

namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// The program's main menu: a Menu of <see cref="TachoMenuItem"/> that can close all its
    /// submenus or open the one with a given header.
    /// </summary>
    public class TachoMenu : Menu
    {
        /// <summary>
        /// Closes every open submenu.
        /// </summary>
        public void CloseAllItems()
        {
            foreach (object item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is MenuItem menuItem)
                {
                    menuItem.IsSubmenuOpen = false;
                }
            }
        }

        /// <summary>
        /// Opens the submenu of the top item whose header is <paramref name="header"/>; the others close.
        /// </summary>
        public void OpenItem(string header)
        {
            foreach (object item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is MenuItem menuItem)
                {
                    menuItem.IsSubmenuOpen = header.Equals(menuItem.Header as string);
                }
            }
        }
    }
}
