/*
 * Shows the realm service's shared operations list through a grid collection view and hides
 * operations by state using three flags kept in local settings. The view is assigned from outside,
 * and assigning it attaches the filter predicate. Toggling any flag refreshes the view, so the
 * predicate runs again. The flags are restored from settings during construction. They are written
 * back each time the predicate evaluates a record, so they are only saved once the view has
 * filtered at least once.
 */
using com.SIMDispatcher.Client.Wpf.Services;
using ReactiveUI;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;
using Syncfusion.SfGrid.WPF;
using Syncfusion.Windows.Shared;
using System;
using System.Reactive.Linq;
using System.Windows.Input;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class DispolistViewModel : BaseViewModel, IDisposable
{
    public DispolistViewModel(RealmService realmService)
    {
        RealmService = realmService;
        RealmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;
        // WhenAnyValue emits the current value on subscribe, so these handlers also run during
        // construction while OperationsView is still null, and the null checks absorb that.
        this.WhenAnyValue((DispolistViewModel x) => x.OperationsView).Subscribe(delegate
        {
            SetFilter();
        });
        this.WhenAnyValue((DispolistViewModel x) => x.HidePlanned).Subscribe(delegate
        {
            OperationsView?.Refresh();
        });
        this.WhenAnyValue((DispolistViewModel x) => x.HideClosed).Subscribe(delegate
        {
            OperationsView?.Refresh();
        });
        this.WhenAnyValue((DispolistViewModel x) => x.HideDispatched).Subscribe(delegate
        {
            OperationsView?.Refresh();
        });
        HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
        // Runs after the subscriptions so that the restored flag values pass through them and
        // refresh any view already attached.
        LastFilterLoad();
    }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HideClosed { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HideDispatched { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HidePlanned { get; set; }

    public System.Windows.Input.ICommand HotkeyCommand { get; init; }

    public System.Collections.ObjectModel.ObservableCollection<com.SIMDispatcher.Shared.Models.Operation> Operations
        => RealmService.Operations;

    [ReactiveUI.Fody.Helpers.Reactive]
    public ICollectionViewAdv OperationsView { get; set; }

    public RealmService RealmService { get; }

    public void Dispose()
    {
        RealmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
        OperationsView?.Dispose();
    }

    private void LastFilterLoad()
    {
        HideClosed = Helpers.LocalSettings.GetAs<bool>("SimulationDispolistHideClosed");
        HideDispatched = Helpers.LocalSettings.GetAs<bool>("SimulationDispolistHideDispatched");
        HidePlanned = Helpers.LocalSettings.GetAs<bool>("SimulationDispolistHidePlanned");
    }

    private void LastFilterSave()
    {
        Helpers.LocalSettings.AddOrUpdate("SimulationDispolistHideClosed", HideClosed);
        Helpers.LocalSettings.AddOrUpdate("SimulationDispolistHideDispatched", HideDispatched);
        Helpers.LocalSettings.AddOrUpdate("SimulationDispolistHidePlanned", HidePlanned);
    }

    #region Private Methods

    /// <summary>
    /// Returns true to keep a record, and anything that is not an Operation is hidden. For example,
    /// a Dispatched operation is hidden only while HideDispatched is true, and states other than
    /// the three listed are always shown.
    /// </summary>
    private bool FilterRecords(object obj)
    {
        if (obj is not com.SIMDispatcher.Shared.Models.Operation operation)
        {
            return false;
        }
        // Writes all three flags for every record evaluated, so a refresh over 50 operations
        // stores them 50 times.
        LastFilterSave();
        switch (operation.State)
        {
            case com.SIMDispatcher.Shared.Models.OperationState.Planned when HidePlanned:
            case com.SIMDispatcher.Shared.Models.OperationState.Dispatched when HideDispatched:
            case com.SIMDispatcher.Shared.Models.OperationState.Closed when HideClosed:
                return false;
        }
        return true;
    }

    private void SetFilter()
    {
        if (OperationsView == null)
        {
            return;
        }
        // The handler is added again for each non-null view assigned.
        OperationsView.Filter += FilterRecords;
    }

    #endregion
}
