using System.Windows.Controls;

namespace VCNL36758.Shell.DashBoard
{
    /// <summary>
    /// Only loads the XAML. The dashboard's logic lives in DashBoard_ViewModel.
    /// </summary>
    public partial class DashBoard_View : UserControl
    {
        public DashBoard_View()
        {
            InitializeComponent();
        }
    }
}
