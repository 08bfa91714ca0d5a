/*
 * Code-behind that runs the view model's reading-interval command when the interval box changes
 * and blocks non-digit typing.
 */
using HandyControl.Data;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using VCNL36758.Proximity.Measurement;

namespace VCNL36758.Proximity.Measurement;

public partial class Measurement_View : UserControl
{
    public Measurement_View()
    {
        InitializeComponent();
    }

    private void ReadingInterval_ValueChanged(object sender, FunctionEventArgs<double> e)
    {
        if (DataContext is Measurement_ViewModel vm)
        {
            vm.SetReadingIntervalCommand.Execute(null);
        }
    }

    private void NumericOnly_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        e.Handled = !IsTextAllowed(e.Text);
    }

    /// <summary>
    /// The pattern is anchored at both ends: "250" passes, but "2.5", "-1" or an empty string fail,
    /// so decimals and signs cannot be typed.
    /// </summary>
    private static bool IsTextAllowed(string text)
    {
        // Allow only digits 0-9
        return Regex.IsMatch(text, "^[0-9]+$");
    }
}
