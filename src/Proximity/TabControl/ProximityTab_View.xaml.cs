using System.Windows.Controls;

namespace VCNL36758.Proximity.TabControl
{
    /// <summary>
    /// ProximityTab_View.xaml 的互動邏輯
    /// </summary>
    public partial class ProximityTab_View : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML, which declares one button per sub view.
        /// </summary>
        public ProximityTab_View()
        {
            InitializeComponent();
        }
    }
}
