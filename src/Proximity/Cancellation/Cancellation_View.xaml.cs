/*
 * Code-behind for the cancellation view that lets only digits be typed and passes each numeric
 * up-down value change to the view model's enter-cancellation command.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace VCNL36758.Proximity.Cancellation;

/// <summary>
/// Interaction logic for Cancellation_View.xaml
/// </summary>
public partial class Cancellation_View : UserControl
{
    public Cancellation_View() => InitializeComponent();

    private void NumericUpDown_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e) { if (DataContext is Cancellation_ViewModel viewModel) viewModel.EnterCancellationCommand.Execute(null); }

    private void NumericOnly_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = !IsTextAllowed(e.Text);

    /// <summary>
    /// The + requires at least one digit, so empty text, a minus sign or a decimal point is
    /// rejected.
    /// </summary>
    private static bool IsTextAllowed(string text) => Regex.IsMatch(text, "^[0-9]+$");
}
