/*
 * Code-behind for the login, registration and password reset forms. PasswordBox.Password is not a
 * dependency property and cannot be bound, so each box's PasswordChanged handler copies the
 * current text into its own view model property on every change.
 */
using System.Windows;
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

namespace com.SIMDispatcher.Client.Wpf.Views.Launcher;

/// <summary>
/// Interaktionslogik für LoginView.xaml
/// </summary>
public partial class LoginView
{
    private readonly LoginViewModel viewModel;
    public LoginView(LoginViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    private void PasswordBoxLogin_PasswordChanged(object sender, RoutedEventArgs e)
    {
        viewModel.LoginPassword = ((PasswordBox)sender).Password;
    }

    private void PasswordBoxRegister_PasswordChanged(object sender, RoutedEventArgs e)
    {
        viewModel.RegisterPassword = ((PasswordBox)sender).Password;
    }

    private void PasswordBoxReset_PasswordChanged(object sender, RoutedEventArgs e)
    {
        viewModel.NewPasswordReset = ((PasswordBox)sender).Password;
    }
}
