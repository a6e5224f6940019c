using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using com.SIMDispatcher.Shared.Services;

namespace com.SIMDispatcher.Client.Wpf.Windows.Launcher;

/// <summary>
/// Represents the commandcenter window.
/// </summary>
public partial class CommandcenterWindow : Window
{
  private readonly CommandcenterViewModel viewModel;

  /// <summary>
  /// Represents the commandcenter window.
  /// </summary>
  public CommandcenterWindow(CommandcenterViewModel viewModel, LogonService logonService)
  {
    DataContext = this.viewModel = viewModel;

    // The window closes itself once a new session is requested through the logon service, and
    // stops listening when it is closed.
    logonService.RequestedNewSession += LogonService_RequestedNewSession;
    Closed += (_, _) => logonService.RequestedNewSession -= LogonService_RequestedNewSession;
    Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);

    InitializeComponent();
  }

  private void LogonService_RequestedNewSession(object sender, EventArgs e)
  {
    Close();
  }


  #region Actions

  /// <summary>
  /// Sets options on the window
  /// </summary>
  /// <param name="commandcenterId">The id of the commandcenter</param>
  public void SetOptions(int commandcenterId)
  {
    viewModel.CommandcenterId = commandcenterId;
  }

  #endregion


  #region Events

  private void ButtonNewSession_OnClick(object sender, RoutedEventArgs e)
  {
    if (Resources["NewSessionPopup"] is not Popup popup)
      return;

    popup.PlacementTarget = sender as UIElement;
    // Each click toggles the popup, anchored to the clicked button.
    popup.IsOpen = !popup.IsOpen;
    
    // The current commandcenter id is copied into the create-session view on every click, so it
    // follows later SetOptions calls.
    viewModel.CreateSessionView.CommandcenterId = viewModel.CommandcenterId;
  }

  #endregion
}
