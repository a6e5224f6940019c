/*
 * Shows the suggested resources for a radio-call sender, which is set through SetSender.
 * Double-clicking a grid row adds that resource to the sender's suggestions and removes it from
 * the list. Whenever the grid's items source changes, its current view is handed to the view
 * model, and the view model is disposed when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Represents the ressources window.
/// </summary>
public partial class RessourcesWindow : Window
{
    private readonly RessourcesViewModel viewModel;

    /// <inheritdoc cref="RessourcesWindow" />
    public RessourcesWindow(RessourcesViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;

        Closed += RessourcesWindow_Closed;

        InitializeComponent();
    }


    #region Actions

    /// <summary>
    /// Sets the sender of the radio call.
    /// </summary>
    /// <param name="sender">The sender view model.</param>
    public void SetSender(OperationViewModel sender)
    {
        viewModel.SetSender(sender);
    }

    #endregion


    #region Events

    private void RessourcesWindow_Closed(object? sender, EventArgs e)
    {
        viewModel.Dispose();
    }

    private async void SfDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var sfGrid = (SfDataGrid) sender;
        if (sfGrid.SelectedItem is null)
            return;

        var suggestedRessource = (SuggestedRessource) sfGrid.SelectedItem;

        // SetSender must have been called before a row can be double-clicked. The row leaves the
        // list only after the await completes.
        await viewModel.Sender!.AddToSuggestionAsync([suggestedRessource]);

        viewModel.SuggestedRessources.Remove(suggestedRessource);
    }

    private void SfDataGrid_OnItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        viewModel.SuggestedRessourcesView = ((SfDataGrid) sender).View;
    }

    #endregion
}
