/*
 * A WPF user control whose constructor builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            // Without this call, the markup's elements never get created.
            InitializeComponent();
        }
    }
}
