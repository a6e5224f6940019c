/*
 * Shows notifications in a grid, newest CreatedOn first, and sizes each row to its content. A
 * five-second timer refreshes the whole view while Gamespeed is non-zero. Double-clicking a
 * notification opens its operation when it has an OperationId, otherwise the vehicle of its unit.
 * Closing stops the timer and disposes the view model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Interaction logic for NotificationsWindow.xaml
/// </summary>
public partial class NotificationsWindow
{
    private readonly GridRowSizingOptions gridRowResizingOptions = new();
    private readonly RealmService realmService;
    private readonly System.Threading.Timer tmRefresh;
    private readonly NotificationsViewModel viewModel;
    /// <summary>
    /// Output of GetAutoRowHeight, reused across QueryRowHeight calls; it is NaN until the first
    /// measurement.
    /// </summary>
    private double autoHeight = double.NaN;

    public NotificationsWindow(NotificationsViewModel viewModel, RealmService realmService)
    {
        this.realmService = realmService;
        DataContext = this.viewModel = viewModel;

        InitializeComponent();

        // Created after InitializeComponent, so the first callback already finds DgMain built.
        tmRefresh = new System.Threading.Timer(TmRefresh_DoWork, null, TimeSpan.Zero, TimeSpan.FromSeconds(5));
        Closed += NotificationsWindow_Closed;
    }

    private void NotificationsWindow_Closed(object? sender, EventArgs e)
    {
        tmRefresh.Dispose();
        viewModel.Dispose();
    }

    private void SfDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var grid = (SfDataGrid)sender;
        var notification = (Notification?)grid?.SelectedItem;
        if (notification is null) return;

        // A linked operation takes precedence over a linked unit when both ids are set.
        if (notification.OperationId > 0)
        {
            realmService.ShowOperation(realmService.Operations.SingleOrDefault(x => x.Id == notification.OperationId));
            return;
        }

        if (notification.UnitId > 0)
            realmService.ShowOperation(realmService.Vehicles.SingleOrDefault(x => x.Unit.Id == notification.UnitId));
    }

    private void SfDataGrid_OnItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        viewModel.NotificationsView = ((SfDataGrid)sender).View;
        viewModel.NotificationsView?.SortDescriptions.Add(new SortDescription("CreatedOn", ListSortDirection.Descending));
    }

    private void SfDataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
    {
        // Negative row indexes are skipped, and only SfDataGrid senders are measured.
        if (sender is not SfDataGrid grid || e.RowIndex < 0) return;

        if (!grid.GridColumnSizer.GetAutoRowHeight(e.RowIndex, gridRowResizingOptions, out autoHeight)) return;

        // Rows measuring up to 24 units keep the default height; taller content gets 4 units of
        // padding, so a measured 40 becomes 44.
        if (autoHeight > 24)
        {
            e.Height = autoHeight + 4;
            e.Handled = true;
            return;
        }

        e.Handled = false;
    }

    private void TmRefresh_DoWork(object? state)
    {
        if (realmService.Gamespeed == 0) return;

        // Refresh re-evaluates the whole view, including its sort, on the UI thread.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => DgMain?.View?.Refresh()));
    }
}
