/*
 * Shows the EULA view model and closes itself when the view model raises either its accepted or
 * its declined event.
 */
using System;
using System.Windows;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

namespace com.SIMDispatcher.Client.Wpf.Windows.Launcher;

/// <summary>
/// Represents the EULA window.
/// </summary>
public partial class EulaWindow : Window
{
    /// <inheritdoc cref="EulaWindow" />
    public EulaWindow(EulaViewModel viewModel)
    {
        DataContext = viewModel;

        viewModel.EulaAccepted += ViewModel_EulaAccepted;
        viewModel.EulaDeclined += ViewModel_EulaDeclined;
        // The refresh command waits for Loaded, so it runs only after InitializeComponent has
        // built the bound controls.
        Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);

        InitializeComponent();
    }


    #region Events

    private void ViewModel_EulaDeclined(object? sender, EventArgs e)
    {
        Close();
    }

    private void ViewModel_EulaAccepted(object? sender, EventArgs e)
    {
        Close();
    }

    #endregion
}
