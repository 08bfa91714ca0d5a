/*
 * Code-behind that sends edits of the two threshold boxes to the view model's cancellation
 * commands and blocks typed text that is not all digits.
 */
using HandyControl.Controls;
using HandyControl.Data;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace VCNL36758.Proximity.Interrupt;

/// <summary>
/// Interrupt_View.xaml에 대한 상호 작용 논리
/// </summary>
public partial class Interrupt_View : UserControl
{
    public Interrupt_View()
    {
        InitializeComponent();
    }

    private void THDLNumericUpDown_ValueChanged(object sender, FunctionEventArgs<double> e)
    {
        // Runs only when the DataContext is an Interrupt_ViewModel; the value in e is not passed
        // on, and the command gets null.
        if (DataContext is Interrupt_ViewModel vm)
        {
            vm.EnterTHDLCancellationCommand.Execute(null);
        }
    }

    private void THDHNumericUpDown_ValueChanged(object sender, FunctionEventArgs<double> e)
    {
        if (DataContext is Interrupt_ViewModel vm)
        {
            vm.EnterTHDHCancellationCommand.Execute(null);
        }
    }

    private void NumericOnly_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        e.Handled = !IsTextAllowed(e.Text);
    }

    /// <summary>
    /// Checks each typed chunk: "7" passes, while "-", "." or an empty string fail and are blocked.
    /// </summary>
    private static bool IsTextAllowed(string text)
    {
        // Allow only digits 0-9
        return Regex.IsMatch(text, "^[0-9]+$");
    }
}
