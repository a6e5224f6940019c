/*
 * Code-behind for entering a new session's start time. A CommandcenterId dependency property
 * mirrors its value into the view model. A masked edit box is prefilled when it gets focus and
 * parsed as dd.MM.yy HH:mm into viewModel.StartOn when it loses focus. Text that does not parse
 * clears both the view model value and the box.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using Syncfusion.Windows.Controls.Input;

namespace com.SIMDispatcher.Client.Wpf.Views.Launcher;
/// <summary>
/// Interaktionslogik für CreateSessionView.xaml
/// </summary>
public partial class CreateSessionView
{
    public static readonly DependencyProperty CommandcenterIdProperty = DependencyProperty.Register("CommandcenterId", typeof(int), typeof(CreateSessionView), new FrameworkPropertyMetadata(default(int)));
    
    private readonly CreateSessionViewModel viewModel;

    public int CommandcenterId
    {
        get => (int)GetValue(CommandcenterIdProperty);
        set
        {
            SetValue(CommandcenterIdProperty, value);
            // Only assignments through this CLR setter reach the view model, because bindings call
            // SetValue directly and skip this wrapper.
            viewModel.CommandcenterId = value;
        }
    }
    public CreateSessionView(CreateSessionViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    private async void MaskedEditStartOn_OnGotFocus(object sender, RoutedEventArgs e)
    {
        var maskedEdit = (SfMaskedEdit)sender;
        if (!viewModel.StartOn.HasValue)
        {
            // With no start time yet, today's date and a trailing space are filled in, nine
            // characters in all, leaving the time part to type.
            maskedEdit.Value = $"{DateTime.Now:dd.MM.yy} ";
            // The short delay lets the control take in the new value before the caret is placed at
            // index 9, right after the space where the time begins.
            await Task.Delay(100);
            maskedEdit.Select(9, 0);
        }
        else
        {
            // The box is filled only when it is empty, so text already typed is kept.
            maskedEdit.Value ??= $"{viewModel.StartOn:dd.MM.yy HH:mm}";
        }
    }

    private void MaskedEditStartOn_OnLostFocus(object sender, RoutedEventArgs e)
    {
        var maskedEdit = (SfMaskedEdit)sender;
        if (maskedEdit?.Value == null)
        {
            return;
        }
        
        // Commas are turned into dots first, so a comma typed as a date separator still parses.
        if (DateTime.TryParseExact(((string)maskedEdit.Value).Replace(",", "."), "dd.MM.yy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime startDateTime))
        {
            viewModel.StartOn = startDateTime;
        }
        else
        {
            viewModel.StartOn = null;
            maskedEdit.Value = null;
        }
    }
}
