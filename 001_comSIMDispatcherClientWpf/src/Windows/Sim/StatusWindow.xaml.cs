/*
 * Shows the vehicle status map and offers two actions on a vehicle. A double click on a unit's
 * grid adds its vehicle to the suggestion through the realm service. A context menu item passes
 * the vehicle and the item's command parameter string to the view model. The view model is
 * disposed when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Represents the status window.
/// </summary>
public partial class StatusWindow : Window
{
    #region Private

    private readonly StatusViewModel viewModel;
    private readonly RealmService realmService;

    #endregion


    /// <summary>
    /// Represents the status window.
    /// </summary>
    public StatusWindow(StatusViewModel viewModel, RealmService realmService)
    {
        this.realmService = realmService;

        DataContext = this.viewModel = viewModel;

        Closed += StatusWindow_Closed;

        InitializeComponent();
    }


    #region Events

    private void GridUnit_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Single clicks are ignored, so the second and any later click of a multi-click reach the
        // suggestion call.
        if (e.ClickCount < 2)
            return;

        var grid = (Grid) sender;
        var statusmapGroupItem = (StatusmapGroupItem?) grid?.DataContext;
        if (statusmapGroupItem is null)
            return;

        realmService.AddToSuggestion(statusmapGroupItem.Vehicle);
    }

    private async void MenuItem_OnClick(object sender, RoutedEventArgs e)
    {
        var menuItem = (MenuItem) sender;
        var statusmapGroupItem = (StatusmapGroupItem) menuItem.DataContext;

        await viewModel.ContextMenuClickAsync(statusmapGroupItem.Vehicle, (string) menuItem.CommandParameter);
    }

    private void StatusWindow_Closed(object? sender, EventArgs e)
    {
        viewModel.Dispose();
    }

    #endregion
}
