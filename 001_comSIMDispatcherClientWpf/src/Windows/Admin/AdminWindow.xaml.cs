/*
 * Admin window that uses AdminViewModel as data context, opens on the General page and switches
 * pages when a navigation drawer item is clicked. RefreshAsync reloads the view model for one
 * command center. A ClientError is shown as an error toast, and any other exception is passed to
 * LogonService.HandleException. The window closes itself when the view model raises
 * CommandcenterDeleted.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.NavigationDrawer;

#pragma warning disable CA1416

namespace com.SIMDispatcher.Client.Wpf.Windows.Admin;

/// <summary>
/// Interaktionslogik für AdminWindow.xaml
/// </summary>
public partial class AdminWindow
{
    private readonly LogonService logonService;
    private readonly AdminViewModel viewModel;

    public AdminWindow(AdminViewModel viewModel, LogonService logonService)
    {
        this.logonService = logonService;
        DataContext = this.viewModel = viewModel;
        viewModel.CommandcenterDeleted += ViewModel_CommandcenterDeleted;
        InitializeComponent(); 
        // Navigate runs after InitializeComponent, so the window's controls exist when the first
        // page is chosen.
        viewModel.Navigate("General");
    }

    private void ViewModel_CommandcenterDeleted(object sender, EventArgs e)
    {
        Close();
    }

    public async Task RefreshAsync(int commandcenterId)
    {
        try
        {
            await viewModel.Refresh(commandcenterId);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, title: "Fehler", error: true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void SfNavigationDrawer_OnItemClicked(object sender, NavigationItemClickedEventArgs e)
    {
        // The item's Tag is the page name; a Tag that is not a string makes this cast throw.
        viewModel.Navigate((string)((NavigationItemEventArgs)e).Item.Tag);
    }
}
