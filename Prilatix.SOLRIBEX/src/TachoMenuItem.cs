using System.Windows.Controls;

namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// An item of the <see cref="TachoMenu"/>: Header, Command, IsEnabled and its sub items in Items.
    /// </summary>
    public class TachoMenuItem : MenuItem
    {
    }
}
