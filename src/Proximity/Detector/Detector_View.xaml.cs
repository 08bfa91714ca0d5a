using System.Windows.Controls;

namespace VCNL36758.Proximity.Detector;

/// <summary>
/// Interaction logic for Detector_View.xaml
/// </summary>
public partial class Detector_View : UserControl
{
    /// <summary>
    /// Builds the controls declared in Detector_View.xaml.
    /// </summary>
    public Detector_View() { InitializeComponent(); }
}
