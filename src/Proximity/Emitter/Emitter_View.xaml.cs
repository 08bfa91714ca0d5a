/*
 * Loads the control's XAML-defined layout; the code-behind holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace VCNL36758.Proximity.Emitter
{
    public partial class Emitter_View : UserControl
    {
        public Emitter_View()
        {
            InitializeComponent();
        }
    }
}
