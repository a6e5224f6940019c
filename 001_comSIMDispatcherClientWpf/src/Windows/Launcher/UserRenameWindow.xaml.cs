/*
 * Shows the rename view model and closes the window as soon as the view model raises its Done
 * event.
 */
using System;
using System.Windows;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

namespace com.SIMDispatcher.Client.Wpf.Windows.Launcher;

/// <summary>
/// Represents the user rename window.
/// </summary>
public partial class UserRenameWindow : Window
{
    /// <inheritdoc cref="UserRenameWindow" />
    public UserRenameWindow(UserRenameViewModel viewModel)
    {
        DataContext = viewModel;

        viewModel.Done += ViewModel_Done;

        InitializeComponent();
    }


    #region Events

    private void ViewModel_Done(object? sender, EventArgs e)
    {
        Close();
    }

    #endregion
}
