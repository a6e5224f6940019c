/*
 * Hosts the launcher view model and refreshes it on load. When the logon service asks for a new
 * session, the window switches its tab control to the second tab. The friend menu button opens its
 * context menu, and that menu's remove item passes the row's friend to the view model's remove
 * command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using com.SIMDispatcher.Shared.Services;

namespace com.SIMDispatcher.Client.Wpf.Windows.Launcher;

/// <summary>
/// Represents the launcher window.
/// </summary>
public partial class LauncherWindow : Window
{
    private readonly LauncherViewModel viewModel;

    #region CTROR
    
    /// <summary>
    /// Initializes a new instance of the <see cref="LauncherWindow" /> class.
    /// </summary>
    /// <param name="viewModel">The view model of this view.</param>
    /// <param name="logonService">The logon service.</param>
    public LauncherWindow(LauncherViewModel viewModel, LogonService logonService)
    {
        DataContext = this.viewModel = viewModel;

        InitializeComponent();

        // This check must come after InitializeComponent, because Width and Height come from the
        // XAML. Before that call they are NaN, so the comparison would always be false.
        if (Width >= SystemParameters.PrimaryScreenWidth || Height >= SystemParameters.PrimaryScreenHeight)
            WindowState = WindowState.Maximized;
        
        logonService.RequestedNewSession += LogonService_RequestedNewSession;
        Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);
    }
    
    #endregion
    
    #region Events

    private void LogonService_RequestedNewSession(object sender, EventArgs e)
    {
        TabControl.SelectedIndex = 1;
    }

    private void ButtonFriendMenu_OnClick(object sender, RoutedEventArgs e)
    {
        var contextMenu = ((Button) sender).ContextMenu;
        contextMenu.IsOpen = true;
    }

    private void MenuItemFriendRemove_OnClick(object sender, RoutedEventArgs e)
    {
        var friend = ((MenuItem) sender).TemplatedParent.GetValue(DataContextProperty);

        viewModel.RemoveFriendCommand.Execute(friend);
    }

    #endregion
}
