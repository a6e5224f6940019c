/*
 * Shows the realm service's shared notification list through a grid collection view. Its filter
 * hides information, status-change and pickup-reminder entries according to three flags kept in
 * local settings. Assigning the view attaches the filter, toggling a flag refreshes it, and each
 * filtered record writes the flags back. On construction it also appends a speaking-request
 * notification for each vehicle currently flagged with SpeakRequest.
 */
using Syncfusion.Data;
using Syncfusion.SfGrid.WPF;
using Syncfusion.Windows.Shared;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class NotificationsViewModel : BaseViewModel, IDisposable
{
    #region Private Fields

    private readonly RealmService realmService;

    #endregion

    #region Public Constructors

    public NotificationsViewModel(RealmService realmService, LogonService logonService)
    {
        LogonService = logonService;
        this.realmService = realmService;
        realmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;
        // WhenAnyValue emits on subscribe, so these run during construction while
        // NotificationsView is null, and the null checks absorb that.
        this.WhenAnyValue((NotificationsViewModel x) => x.NotificationsView).Subscribe(delegate
        {
            SetFilter();
        });
        this.WhenAnyValue((NotificationsViewModel x) => x.HideFms).Subscribe(delegate
        {
            NotificationsView?.Refresh();
        });
        this.WhenAnyValue((NotificationsViewModel x) => x.HideInformation).Subscribe(delegate
        {
            NotificationsView?.Refresh();
        });
        this.WhenAnyValue((NotificationsViewModel x) => x.HideReminder).Subscribe(delegate
        {
            NotificationsView?.Refresh();
        });
        HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
        // Entries are added to realmService.Notifications, the collection this model exposes, and
        // stamped with the current game time.
        foreach (Vehicle vehicle in realmService.Vehicles.Where((Vehicle x) => x.SpeakRequest))
        {
            // Single throws unless exactly one radio group matches the unit's RadiogroupId.
            Notifications.Add(new Notification()
            {
                CreatedOn = realmService.Gametime,
                Category = NotificationCateory.SpeakingRequest,
                Text = $"{vehicle.Unit} mit Sprechwunsch in Gruppe {realmService.Radiogroups.Single((Radiogroup y) => y.Id == vehicle.Unit.RadiogroupId)}.",
                UnitId = vehicle.Unit.Id
            });
        }
        // Runs after the subscriptions so that the restored flags refresh any view already
        // attached.
        LastFilterLoad();
    }

    #endregion

    #region Public Properties

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HideFms { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HideInformation { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool HideReminder { get; set; }

    public ICommand HotkeyCommand { get; init; }

    public LogonService LogonService { get; }

    public ObservableCollection<Notification> Notifications
        => realmService.Notifications;

    [ReactiveUI.Fody.Helpers.Reactive]
    public ICollectionViewAdv NotificationsView { get; set; }

    #endregion

    #region Public Methods

    public void Dispose()
    {
        realmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
        NotificationsView?.Dispose();
    }

    #endregion

    #region Private Methods


    private void LastFilterLoad()
    {
        HideFms = Helpers.LocalSettings.GetAs<bool>("SimulationNotificationsHideFms");
        HideInformation = Helpers.LocalSettings.GetAs<bool>("SimulationNotificationsHideInformation");
        HideReminder = Helpers.LocalSettings.GetAs<bool>("SimulationNotificationsHideReminder");
    }

    private void LastFilterSave()
    {
        Helpers.LocalSettings.AddOrUpdate("SimulationNotificationsHideFms", HideFms);
        Helpers.LocalSettings.AddOrUpdate("SimulationNotificationsHideInformation", HideInformation);
        Helpers.LocalSettings.AddOrUpdate("SimulationNotificationsHideReminder", HideReminder);
    }

    private void SetFilter()
    {
        if (NotificationsView == null)
        {
            return;
        }
        // The handler is added again for each non-null view assigned.
        NotificationsView.Filter += FilterRecords;
    }


    /// <summary>
    /// Items that are not a Notification are hidden. Information follows HideInformation,
    /// StatusChange follows HideFms and PickupReminder follows HideReminder. Any other category,
    /// such as SpeakingRequest, is always shown.
    /// </summary>
    private bool FilterRecords(object obj)
    {
        if (obj is not Notification notification)
        {
            return false;
        }
        // Saves all three flags once for every evaluated record.
        LastFilterSave();
        switch (notification.Category)
        {
            case NotificationCateory.Information when HideInformation:
            case NotificationCateory.StatusChange when HideFms:
            case NotificationCateory.PickupReminder when HideReminder:
                return false;
        }
        return true;
    }

    #endregion
}
