using System;
using System.Windows;
using com.SIMDispatcher.Client.Wpf.ViewModels.Global;

namespace com.SIMDispatcher.Client.Wpf.Windows.Global;

/// <summary>
/// Represents the report user window.
/// </summary>
public partial class ReportUserWindow : Window
{
  private readonly ReportUserViewModel viewModel;

  /// <inheritdoc cref="ReportUserWindow" />
  public ReportUserWindow(ReportUserViewModel viewModel)
  {
    // The view model is kept so SetOptions can fill it after construction.
    DataContext = this.viewModel = viewModel;

    viewModel.Reported += ViewModel_Reported;

    InitializeComponent();
  }


  #region Actions

  /// <summary>
  /// Sets the options for the window.
  /// </summary>
  /// <param name="reportUserId">The id of the user to report.</param>
  /// <param name="reportUsername">The name of the user to report.</param>
  public void SetOptions(int reportUserId, string reportUsername)
  {
    // Call before showing the window so the report targets the intended user.
    viewModel.ReportUserId = reportUserId;
    viewModel.ReportUsername = reportUsername;
  }
  
  #endregion


  #region Events

  private void ViewModel_Reported(object? sender, EventArgs e)
  {
    Close();
  }

  #endregion
}
