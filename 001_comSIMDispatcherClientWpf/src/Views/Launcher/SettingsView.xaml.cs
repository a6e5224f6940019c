/*
 * Code-behind for the settings page that forwards status color choices and password box text to
 * the view model. The status combo box picks which status is being edited. Its zero-based
 * SelectedIndex is shifted by one, so the first entry is status 1. The background and foreground
 * color pickers then write their new color for that status.
 */
using System.Windows;
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.Views.Launcher;

/// <summary>
/// Interaktionslogik für SettingsView.xaml
/// </summary>
public partial class SettingsView
{
    private readonly SettingsViewModel viewModel;

    public SettingsView(SettingsViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    private void ColorPickerStatusBackground_OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        viewModel.SetStatusColorBackground(ComboBoxStatusColor.SelectedIndex + 1, e.NewValue);
    }

    private void ColorPickerStatusForeground_OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        viewModel.SetStatusColorForeground(ComboBoxStatusColor.SelectedIndex + 1, e.NewValue);
    }

    private void ComboBoxStatusColor_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged is a routed event that bubbles. A change that was already handled lower
        // down is ignored here, and marking it handled stops elements further up from acting on it
        // again.
        if (e.Handled)
        {
            return;
        }

        viewModel.ComboBoxStatusColor_OnSelectionChanged(ComboBoxStatusColor.SelectedIndex + 1);
        e.Handled = true;
    }

    /// <summary>
    /// The password is copied by hand because PasswordBox.Password cannot be bound.
    /// </summary>
    private void PasswordBoxNewPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        viewModel.PasswordNew = ((PasswordBox)sender).Password;
    }

    private void PasswordBoxOldPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        viewModel.PasswordOld = ((PasswordBox)sender).Password;
    }
}
