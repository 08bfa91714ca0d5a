using System.Windows.Controls;

namespace VCNL36758.Proximity.Basic
{
    /// <summary>
    /// Basic_View.xaml 的交互逻辑
    /// </summary>
    public partial class Basic_View : UserControl
    {
        public Basic_View()
        {
            // Loads the XAML layout of the mode, PS_ON and PS_CAL settings.
            InitializeComponent();
        }
    }
}
