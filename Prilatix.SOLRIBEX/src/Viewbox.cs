/*
 * Extends the WPF Viewbox with a Foreground brush property that styles or bindings can set and
 * read.
 */
using System.Windows;
using System.Windows.Media;

namespace Prilatix.SOLRIBEX
{
    public class Viewbox : System.Windows.Controls.Viewbox
    {
        /// <summary>
        /// Registered without metadata, so it defaults to null, has no change callback and does not
        /// force a re-render when changed.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Viewbox));

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty);  }
            set { SetValue(ForegroundProperty, value); }
        } 
    }
}    
