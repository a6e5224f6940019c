/*
 * Code-behind for the command center list that reloads the list through the view model's refresh
 * command each time the view is loaded. It also manages a popup resource for starting a new
 * session. The new-session button toggles that popup and hands the command center's Id to the
 * nested create-session view. The logon service's RequestedNewSession event closes the popup
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;

namespace com.SIMDispatcher.Client.Wpf.Views.Launcher;
/// <summary>
/// Interaktionslogik für CommandcentersView.xaml
/// </summary>
public partial class CommandcentersView
{
    private readonly CommandcentersViewModel viewModel;

    public CommandcentersView(CommandcentersViewModel viewModel, LogonService logonService)
    {
        DataContext = this.viewModel = viewModel;

        logonService.RequestedNewSession += LogonService_RequestedNewSession;
        Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);

        InitializeComponent();
    }

    private void ButtonNewSession_OnClick(object sender, RoutedEventArgs e)
    {
        // If the resource is missing or is not a Popup, the click does nothing.
        if (Resources["NewSessionPopup"] is not System.Windows.Controls.Primitives.Popup popup)
        {
            return;
        }
        popup.PlacementTarget = sender as UIElement;
        popup.IsOpen = !popup.IsOpen;
        // The Id comes from the popup's DataContext, and this cast requires it to be an
        // IndexCommandcenter.
        viewModel.CreateSessionView.CommandcenterId = ((IndexCommandcenter)popup.DataContext).Id;
    }
    private void LogonService_RequestedNewSession(object sender, EventArgs e)
    {
        if (Resources["NewSessionPopup"] is not System.Windows.Controls.Primitives.Popup popup)
        {
            return;
        }
        popup.IsOpen = false;
    }
}
