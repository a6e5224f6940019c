/*
 * Drives a map of the realm service's vehicles and operations, with the tile source taken from
 * user settings and the start center taken from the command center's district coordinates. Two
 * collection views filter the shared lists. A vehicle needs a two-element position and GPS, may be
 * hidden by status, and only the first vehicle at an exact position is shown. An operation needs
 * both coordinates and an active state. Toggles are restored from local settings at construction
 * and saved on disposal, and changing one refreshes both views. Vehicle changes refresh at most
 * every five seconds, and show-on-map requests recenter and zoom in.
 */
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using MapControl;
using Location = MapControl.Location;
using ReactiveUI;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class MapViewModel : BaseViewModel, IDisposable
{
    #region Private Fields

    private readonly RealmService realmService;

    private readonly CollectionViewSource operationsViewSource = new();

    /// <summary>
    /// Positions accepted during the current vehicle filter pass; RefreshViews clears this before
    /// each pass so the duplicate check starts fresh.
    /// </summary>
    private readonly List<Location> usedLocations = [];

    private readonly CollectionViewSource vehiclesViewSource = new();

    /// <summary>
    /// Time of the last RefreshViews, used to throttle refreshes caused by vehicle changes.
    /// </summary>
    private DateTime lastVehicleRefresh;

    #endregion

    #region Public Constructors

    public MapViewModel(RealmService realmService, LogonService logonService)
    {
        LogonService = logonService;
        this.realmService = realmService;

        this.realmService.ShowOnMapRequested += RealmService_ShowOnMapRequested;
        this.realmService.MapVehicleChanged += RealmService_MapVehicleChanged;
        this.realmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;

        // WhenAnyValue emits immediately, so ShowChanged runs here before either view source has a
        // Source, and the null-conditional calls in RefreshViews cover that.
        this.WhenAnyValue((MapViewModel x) => x.ShowStatus2).Subscribe(ShowChanged);
        this.WhenAnyValue((MapViewModel x) => x.ShowStatus6).Subscribe(ShowChanged);
        this.WhenAnyValue((MapViewModel x) => x.ShowOperations).Subscribe(ShowChanged);

        HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);

        MapZoomLevel = 4d;

        vehiclesViewSource.Source = realmService.Vehicles;
        vehiclesViewSource.Filter += (object _, FilterEventArgs args) =>
        {
            if (args.Item is not Vehicle vehicle || vehicle.Position?.Length != 2 || !vehicle.Unit.HasGps)
            {
                args.Accepted = false;
                return;
            }

            var location = new Location(vehicle.Position[0], vehicle.Position[1]);
            // Example: with ShowStatus2 false, an OnDuty vehicle is rejected. Of two vehicles at
            // identical coordinates only the first is shown, because the second finds its location
            // already in usedLocations.
            args.Accepted = (ShowStatus2 || vehicle.Status != UnitStatus.OnDuty) && (ShowStatus6 || vehicle.Status != UnitStatus.NotOnDuty) && !usedLocations.Contains(location);
            if (args.Accepted)
            {
                usedLocations.Add(location);
            }
        };

        operationsViewSource.Source = realmService.Operations;
        operationsViewSource.Filter += (object _, FilterEventArgs args) =>
        {
            if (args.Item is not Operation operation)
            {
                // Leaves Accepted unchanged for items that are not Operation.
                return;
            }
            // Requires both coordinates, ShowOperations on, and a state other than Closed, Planned
            // or AllOut.
            args.Accepted = operation.Location?.Lat != null && operation.Location.Lng != null && ShowOperations && operation.State is not Shared.Models.OperationState.Closed and not Shared.Models.OperationState.Planned and not Shared.Models.OperationState.AllOut;
        };

        // Without a command center address the map keeps a fixed fallback center at zoom 4; with
        // one it zooms to 14.
        if (realmService.Commandcenter.Address != null)
        {
            MapCenter = new Location(realmService.Commandcenter.Address.DistrictLat, realmService.Commandcenter.Address.DistrictLng);
            MapZoomLevel = 14d;
        }
        else
        {
            MapCenter = new Location(50.97d, 10.57d);
        }

        // The custom tile URL is used only when MapProvider is 1 and the URL is not blank;
        // otherwise the default OpenStreetMap German template applies.
        var layer = new MapTileLayer()
        {
            TileSource = new TileSource() { UriTemplate = logonService.UserSettings is { MapProvider: 1 } && !string.IsNullOrWhiteSpace(logonService.UserSettings.CustomMapProviderUrl) ? logonService.UserSettings.CustomMapProviderUrl : "https://tile.openstreetmap.de/{z}/{x}/{y}.png" },
            SourceName = "OpenStreetMap German",
            Description = "© [OpenStreetMap contributors](http://www.openstreetmap.org/copyright)"
        };

        CurrentMapLayer = layer;

        // Called last so that restored toggles trigger ShowChanged once both view sources have
        // their Source set.
        LastFilterLoad();
    }

    #endregion

    #region Public Properties

    [ReactiveUI.Fody.Helpers.Reactive]
    public UIElement CurrentMapLayer { get; set; }

    public ICommand HotkeyCommand { get; init; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public Location MapCenter { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public double MapZoomLevel { get; set; }

    public LogonService LogonService { get; }

    public ICollectionView OperationsView => operationsViewSource.View;

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool ShowOperations { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool ShowStatus2 { get; set; }

    [ReactiveUI.Fody.Helpers.Reactive]
    public bool ShowStatus6 { get; set; }

    public ICollectionView VehiclesView => vehiclesViewSource.View;

    #endregion

    #region Public Methods

    public void Dispose()
    {
        // Toggles are saved only here, so changes made in a session persist only if Dispose runs.
        LastFilterSave();
        realmService.ShowOnMapRequested -= RealmService_ShowOnMapRequested;
        realmService.MapVehicleChanged -= RealmService_MapVehicleChanged;
        realmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
        MapCenter = null;
    }

    #endregion

    #region Private Methods

    private void LastFilterLoad()
    {
        ShowOperations = Helpers.LocalSettings.GetAs<bool>("SimulationMapShowOperations");
        ShowStatus2 = Helpers.LocalSettings.GetAs<bool>("SimulationMapShowStatus2");
        ShowStatus6 = Helpers.LocalSettings.GetAs<bool>("SimulationMapShowStatus6");
    }

    private void LastFilterSave()
    {
        Helpers.LocalSettings.AddOrUpdate("SimulationMapShowOperations", ShowOperations);
        Helpers.LocalSettings.AddOrUpdate("SimulationMapShowStatus2", ShowStatus2);
        Helpers.LocalSettings.AddOrUpdate("SimulationMapShowStatus6", ShowStatus6);
    }

    private void RealmService_MapVehicleChanged(object sender, EventArgs e)
    {
        // Changes within five seconds of the last refresh are dropped, not deferred: a change 3 s
        // after a refresh is ignored, while one at 6 s refreshes.
        if ((DateTime.Now - lastVehicleRefresh).TotalSeconds < 5d)
        {
            return;
        }
        RefreshViews();
    }

    private void RealmService_ShowOnMapRequested(object sender, RealmService.ShowOnMapRequestedEventArgs e)
    {
        MapCenter = e.Location;
        MapZoomLevel = 18d;
        // Only the operations view is refreshed, so usedLocations is left as it is.
        operationsViewSource?.View?.Refresh();
    }

    private void ShowChanged(bool b)
    {
        RefreshViews();
    }

    private void RefreshViews()
    {
        // Must come before the vehicle refresh, otherwise every vehicle accepted in the previous
        // pass would be rejected as a duplicate of its own location.
        usedLocations.Clear();
        vehiclesViewSource?.View?.Refresh();
        operationsViewSource?.View?.Refresh();
        lastVehicleRefresh = DateTime.Now;
    }

    #endregion
}
