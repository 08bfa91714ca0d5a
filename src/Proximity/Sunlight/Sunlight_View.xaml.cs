using System.Windows.Controls;

namespace VCNL36758.Proximity.Sunlight;

/// <summary>
/// Sunlight_View.xaml에 대한 상호 작용 논리
/// </summary>
public partial class Sunlight_View : UserControl
{
    /// <summary>
    /// Only loads the XAML. The page's logic lives in Sunlight_ViewModel.
    /// </summary>
    public Sunlight_View()
    {
        InitializeComponent();
    }
}
