using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.Language;
using System.Windows.Controls;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            // Loads the XAML and creates Dv; call before touching Dv.
            InitializeComponent();
        }
    }
}
