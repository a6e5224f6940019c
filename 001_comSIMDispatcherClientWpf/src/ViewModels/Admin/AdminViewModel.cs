/*
 * Backs the administration screens for one commandcenter. Refresh loads the commandcenter and its
 * keywords, mission loads, POIs, radio groups, units and status pages from logonService.Bridge
 * into observable collections, and Navigate shows cached views that bind to this instance. Edits
 * made in those views are not sent at once: selecting or editing an item puts it into a changed
 * list, and SaveAsync posts the commandcenter and then every queued item, dropping only the items
 * that succeeded. Creates and deletes in DataAction, and the admin, area, header and review
 * commands, call the server immediately. Several operations share the IsProcessing flag, and those
 * that check it return early while it is set.
 */
using com.SIMDispatcher.Client.Wpf.Editors;
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Views.Admin;
using com.SIMDispatcher.Client.Wpf.Windows.Admin;
using com.SIMDispatcher.Client.Wpf.Windows.Global;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Options;
using com.SIMDispatcher.Shared.Services;
using MapControl;
using Location = MapControl.Location;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Ookii.Dialogs.Wpf;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

public class AdminViewModel : BaseViewModel
{
    #region Services
    /// <summary>
    /// Supplies the Bridge used for every server call in this class, the signed-in user for the
    /// owner check, and HandleException for errors other than ClientError.
    /// </summary>
    private readonly LogonService logonService;
    /// <summary>
    /// Used only by GetCordsAsync for geocoding. The constructor sets its base address and bearer
    /// header, and LogonService_AuthHeaderChanged replaces the header whenever the logon service
    /// reports a new one.
    /// </summary>
    private readonly IRestService restServiceR1;
    #endregion 

    #region Pages
    /// <summary>
    /// Each view is created on its first navigation and then kept, so returning to a page shows the
    /// same instance, still bound to this view model.
    /// </summary>
    private AreaView areaView;
    private ErrorViews errorView;
    private GeneralView generalView;
    private GisView gisView;
    private KeywordsView keywordsView;
    private MissionloadsView missionloadsView;
    private PoisView poisView;
    private RadiogroupsView radiogroupsView;
    private StatuspagesView statuspagesView;
    private UnitsView unitsView;
    #endregion

    #region Collections
    /// <summary>
    /// Addresses of the commandcenter's area. Refresh fills it unless skipArea is set, and
    /// AreaAddCommune extends it. PoiGetCords looks up a POI's AddressId here, and MassImport
    /// passes it to the import window.
    /// </summary>
    public ObservableCollection<Address> Addresses { get; set; } = [];
    public ObservableCollection<CommandcenterAdmin> Admins { get; init; } = [];
    /// <summary>
    /// Hold the rows selected in the grids as plain objects. The delete actions in DataAction
    /// filter them by type and skip anything that is not of the expected kind.
    /// </summary>
    public ObservableCollection<object> SelectedKeywords { get; init; } = [];
    public ObservableCollection<object> SelectedPois { get; init; } = [];
    public ObservableCollection<object> SelectedUnits { get; init; } = [];
    public ObservableCollection<object> SelectedRadiogroups { get; init; } = [];
    public ObservableCollection<object> SelectedStatuspages { get; init; } = [];
    /// <summary>
    /// Rebuilt by Refresh from every UnitEquipment value, leaving out custom values that the
    /// commandcenter has not defined.
    /// </summary>
    public List<UnitEquipment> AllUnitEquipments { get; init; } = []; 
    public ObservableCollection<AddressCommune> AreaCommunes { get; set; } = [];
    public ObservableCollection<AddressState> AreaStates { get; set; } = [];
    public ObservableCollection<CommandcenterError> Errors { get; init; } = [];
    public ObservableCollection<Friend> Friends { get; init; } = [];
    public ObservableCollection<Keyword> Keywords { get; init; } = [];
    public ObservableCollection<Missionload> Missionloads { get; init; } = [];
    public CustomEditorCollection PoiCustomEditorCollection { get; init; } = [];
    public ObservableCollection<Location> PoiMapLocation { get; init; } = [];
    public ObservableCollection<Poi> Pois { get; init; } = [];
    /// <summary>
    /// Subsets of Pois that hold the same instances: home-station categories and pickup points.
    /// They are filled by Refresh and by the PoiNew action.
    /// </summary>
    public ObservableCollection<Poi> PoisHome { get; init; } = [];
    public ObservableCollection<Poi> PoisPickup { get; init; } = [];
    public ObservableCollection<Radiogroup> Radiogroups { get; init; } = [];
    public ObservableCollection<Statuspage> Statuspages { get; init; } = [];
    public EnumCollection EnumCollection { get; init; } = new();
    public ObservableCollection<Unit> Units { get; init; } = [];


    // Data, which has been changed, but not yet saved
    private readonly List<Keyword> changedKeywords = [];
    /// <summary>
    /// Entries are the same instances as in the observable collections, so edits made through
    /// bindings are posted as they stand. An entry leaves its list only after its post succeeds or
    /// after the item is deleted, and each list holds an instance at most once.
    /// </summary>
    private readonly List<Missionload> changedMissionloads = [];
    private readonly List<Poi> changedPoi = [];
    private readonly List<Radiogroup> changedRadiogroup = [];
    private readonly List<Statuspage> changedStatuspages = [];
    private readonly List<Unit> changedUnits = [];
    #endregion

    #region Properties
    /// <summary>
    /// Inputs of the new-item popups. DataAction reads them, and after a successful create it
    /// clears the names and closes the popup.
    /// </summary>
    [Reactive] public string KeywordNewName { get; set; }
    [Reactive] public string StatuspageNewName { get; set; }
    [Reactive] public string RadiogroupNewName { get; set; }
    [Reactive] public string PoiNewName { get; set; }
    [Reactive] public PoiCategory PoiNewCategory { get; set; }
    [Reactive] public string UnitNewCallsignShort { get; set; }
    [Reactive] public string UnitNewCallsign { get; set; }
    [Reactive] public UnitCategory UnitNewCategory { get; set; }
    [Reactive] public Poi UnitNewHome { get; set; }
    [Reactive] public Radiogroup UnitNewRadiogroup { get; set; }
    /// <summary>
    /// Both layers are assigned once in the constructor and raise no change notification.
    /// </summary>
    public UIElement CurrentPoiMapLayer { get; set; }
    public UIElement CurrentGisMapLayer { get; set; }
    /// <summary>
    /// Shared by the POI and GIS maps. SelectionChanged(Poi), PoiGetCords and TestGis move the
    /// center and set MapZoomLevel to 18.
    /// </summary>
    [Reactive] public Location MapCenter { get; set; }
    [Reactive] public Commandcenter Commandcenter { get; set; }
    [Reactive] public Language CommandcenterAddSelectedLanguage { get; set; }
    [Reactive] public CommandcenterOption CommandcenterAddSelectedOption { get; set; }
    [Reactive] public Friend CommandcenterAdminsSelectedFriend { get; set; }
    [Reactive] public Language CommandcenterRemoveSelectedLanguage { get; set; }
    [Reactive] public CommandcenterOption CommandcenterRemoveSelectedOption { get; set; }
    /// <summary>
    /// Set by Refresh when the signed-in user's id matches the commandcenter's OwnerUserId. Only
    /// then is the admin list loaded.
    /// </summary>
    [Reactive] public bool IsOwner { get; set; }
    [Reactive] public UnitEquipment KeywordAddSelectedEquipment { get; set; }
    [Reactive] public UnitEquipment KeywordRemoveSelectedEquipment { get; set; }
    /// <summary>
    /// True when RefreshErrors found no entry of level Error. Entries of other levels do not affect
    /// it.
    /// </summary>
    [Reactive] public bool NoErrors { get; set; }
    [Reactive] public PoiHospitalDepartment PoiAddSelectedHospitalDepartment { get; set; }
    [Reactive] public double MapZoomLevel { get; set; }
    [Reactive] public PoiHospitalDepartment PoiRemoveSelectedHospitalDepartment { get; set; }
    /// <summary>
    /// The constructor watches these selections, so selecting an item is enough to add it to the
    /// matching changed list and have it posted on the next save.
    /// </summary>
    [Reactive] public Keyword SelectedKeyword { get; set; }
    [Reactive] public Radiogroup SelectedRadiogroup { get; set; }
    [Reactive] public Statuspage SelectedStatuspage { get; set; }
    [Reactive] public Missionload SelectedMissionload { get; set; }
    [Reactive] public StatuspageUnit SelectedStatuspageUnit { get; set; }
    [Reactive] public Unit SelectedUnit { get; set; }
    [Reactive] public Poi SelectedPoi { get; set; }
    [Reactive] public Unit StatuspageAddSelectedUnit { get; set; }
    [Reactive] public Address SelectedTestGisAddress { get; set; }
    [Reactive] public string HouseNumberTestGisAddress { get; set; }
    [Reactive] public UnitEquipment UnitAddSelectedEquipment { get; set; }
    [Reactive] public UnitEquipment UnitRemoveSelectedEquipment { get; set; }
    [Reactive] public AddressCommune AreaSelectedCommune { get; set; }
    /// <summary>
    /// Country, state and commune form a cascade. Changing the country clears the state and reloads
    /// the states, and clearing the state in turn clears the communes.
    /// </summary>
    [Reactive] public Country? AreaSelectedCountry { get; set; }
    [Reactive] public AddressState AreaSelectedState { get; set; }
    #endregion

    #region Commands
    public ICommand CommandAdminAddFriend { get; init; }
    public ICommand CommandAdminRemoveFriend { get; init; }
    public ICommand AreaAddCommuneCommand { get; init; }
    public ICommand CommandCommandcenterAddSelectedLanguage { get; set; }
    public ICommand CommandCommandcenterAddSelectedOption { get; init; }
    public ICommand CommandCommandcenterRemoveSelectedLanguage { get; set; }
    public ICommand CommandCommandcenterRemoveSelectedOption { get; init; }
    public ICommand CommandDeleteCommandcenter { get; init; }
    public ICommand CommandKeywordAddSelectedEquipment { get; init; }
    public ICommand CommandKeywordRemoveSelectedEquipment { get; init; }
    public ICommand CommandMassImport { get; init; }
    public ICommand CommandPoiAddSelectedHospitalDepartment { get; init; }
    public ICommand CommandPoiGetCords { get; init; }
    public ICommand CommandPoiRemoveSelectedHospitalDepartment { get; init; }
    public ICommand CommandUpdateHeaderImage { get; init; }
    public ICommand CommandRemoveReviews { get; init; }
    public ICommand CommandSave { get; init; }
    public ICommand CommandStatuspageAddSelectedUnit { get; init; }
    public ICommand CommandStatuspageRemoveSelectedUnit { get; init; }
    public ICommand CommandUnitAddSelectedEquipment { get; init; }
    public ICommand CommandUnitRemoveSelectedEquipment { get; init; }
    public ICommand TestGisCommand { get; init; }
    public ICommand DataActionCommand { get; init; }
    #endregion

    #region FrameContent
    /// <summary>
    /// Hosts the page chosen by Navigate. Its navigation bar is hidden again on every navigation.
    /// </summary>
    public Frame FrameContent { get; init; }
    #endregion

    #region IsOpen
    /// <summary>
    /// Open flags of the new-item popups. The matching Toggle actions in DataAction flip them, and
    /// a successful create sets them back to false.
    /// </summary>
    [Reactive] public bool IsOpenNewKeyword { get; set; }
    [Reactive] public bool IsOpenNewUnit { get; set; }
    [Reactive] public bool IsOpenNewPoi { get; set; }
    [Reactive] public bool IsOpenNewRadiogroup { get; set; }
    [Reactive] public bool IsOpenNewStatuspage { get; set; }
    #endregion

    /// <summary>
    /// Sets up the geocoding REST client, the two map layers, the property grid editor for doubles,
    /// every command and the selection watchers. All commands share one CanExecute predicate and
    /// receive their command parameter as object.
    /// </summary>
    public AdminViewModel(LogonService logonService, IRestService restServiceR1, IOptions<LogonOptions> logonOptions)
    {
        this.logonService = logonService;
        this.restServiceR1 = restServiceR1;

        // Keeps the geocoding client's Authorization header in step with later token changes. The
        // current token is applied a few lines below.
        logonService.AuthHeaderChanged += LogonService_AuthHeaderChanged;

        // The geocoding client gets its base address from the logon options. Every later request
        // from GetCordsAsync goes relative to that address.
        restServiceR1.Initialize(logonOptions.Value.GeocodingApiUri);
        restServiceR1.PatchHeader("Authorization", "Bearer " + this.logonService.BearerToken);

        // Each map gets its own layer instance, because a WPF element can have only one parent.
        CurrentPoiMapLayer = new MapTileLayer
        {
            TileSource = new TileSource
            {
                UriTemplate = "https://tile.openstreetmap.de/{z}/{x}/{y}.png"
            },
            SourceName = "OpenStreetMap German",
            Description = "© [OpenStreetMap contributors](http://www.openstreetmap.org/copyright)"
        };

        CurrentGisMapLayer = new MapTileLayer
        {
            TileSource = new TileSource
            {
                UriTemplate = "https://tile.openstreetmap.de/{z}/{x}/{y}.png"
            },
            SourceName = "OpenStreetMap German",
            Description = "© [OpenStreetMap contributors](http://www.openstreetmap.org/copyright)"
        };

        FrameContent = new();

        // Every property of type double shown in the POI property grid is edited with a
        // DoubleTextBoxEditor.
        PoiCustomEditorCollection.Add(new()
        {
            HasPropertyType = true,
            PropertyType = typeof(double),
            Editor = new DoubleTextBoxEditor()
        });

        CommandKeywordAddSelectedEquipment = new DelegateCommand<object>(KeywordAddEquipment, CanExecute);
        CommandKeywordRemoveSelectedEquipment = new DelegateCommand<object>(KeywordRemoveEquipment, CanExecute);
        CommandUnitAddSelectedEquipment = new DelegateCommand<object>(UnitAddEquipment, CanExecute);
        CommandUnitRemoveSelectedEquipment = new DelegateCommand<object>(UnitRemoveEquipment, CanExecute);
        CommandPoiGetCords = new DelegateCommand<object>(PoiGetCords, CanExecute);
        CommandStatuspageRemoveSelectedUnit = new DelegateCommand<object>(StatuspageRemoveUnit, CanExecute);
        CommandStatuspageAddSelectedUnit = new DelegateCommand<object>(StatuspageAddUnit, CanExecute);
        CommandSave = new DelegateCommand<object>(Save, CanExecute);
        CommandUpdateHeaderImage = new DelegateCommand<object>(UpdateHeaderImage, CanExecute);
        CommandMassImport = new DelegateCommand<object>(MassImport, CanExecute);
        CommandAdminAddFriend = new DelegateCommand<object>(AdminAddFriend, CanExecute);
        CommandAdminRemoveFriend = new DelegateCommand<object>(AdminRemoveFriend, CanExecute);
        CommandCommandcenterAddSelectedOption = new DelegateCommand<object>(CommandcenterAddOption, CanExecute);
        CommandCommandcenterRemoveSelectedOption = new DelegateCommand<object>(CommandcenterRemoveOption, CanExecute);
        CommandPoiAddSelectedHospitalDepartment = new DelegateCommand<object>(PoiAddHospitalDepartment, CanExecute);
        CommandPoiRemoveSelectedHospitalDepartment = new DelegateCommand<object>(PoiRemoveHospitalDepartment, CanExecute);
        AreaAddCommuneCommand = new DelegateCommand<object>(AreaAddCommune, CanExecute);
        CommandRemoveReviews = new DelegateCommand<object>(RemoveReviews, CanExecute);
        CommandDeleteCommandcenter = new DelegateCommand<object>(DeleteCommandcenter, CanExecute);
        CommandCommandcenterAddSelectedLanguage = new DelegateCommand<object>(CommandcenterAddLanguage, CanExecute);
        CommandCommandcenterRemoveSelectedLanguage = new DelegateCommand<object>(CommandcenterRemoveLanguage, CanExecute);
        TestGisCommand = new DelegateCommand<object>(TestGis, CanExecute);
        DataActionCommand = new DelegateCommand<object>(DataAction, CanExecute);

        // WhenAnyValue emits the current value when subscribed and then on every change, and the
        // property type picks the matching SelectionChanged overload. The initial null values hit
        // the early returns; for country and state they also clear the dependent lists first.
        this.WhenAnyValue(x => x.AreaSelectedCountry).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.AreaSelectedState).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedMissionload).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedKeyword).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedUnit).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedStatuspage).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedPoi).Subscribe(SelectionChanged);
        this.WhenAnyValue(x => x.SelectedRadiogroup).Subscribe(SelectionChanged);

        // Clears the flag so that the first Refresh is not skipped by its IsProcessing guard.
        IsProcessing = false;
    }

    /// <summary>
    /// Raised only after the server has accepted the delete, so subscribers never react to a delete
    /// that failed.
    /// </summary>
    public event EventHandler CommandcenterDeleted;

    /// <summary>
    /// Reloads everything for commandcenterId and replaces the contents of the collections. A call
    /// made while IsProcessing is set returns at once, unless afterSave is true; SaveAsync passes
    /// true because it still holds the flag. skipArea leaves Addresses as it is. A ClientError is
    /// shown as a toast, any other exception goes to HandleException, and IsProcessing is cleared
    /// in every case.
    /// </summary>
    public async Task Refresh(int commandcenterId, bool skipArea = false, bool afterSave = false)
    {
        if (IsProcessing && !afterSave)
            return;

        try
        {
            IsProcessing = true;

            Commandcenter = await logonService.Bridge.CommandcenterGetAsync(commandcenterId);
            
            Friends.Clear();
            foreach (Friend friend in await logonService.Bridge.FriendGetAsync())
                Friends.Add(friend);

            // Computed before the admin list, because only the owner's view loads admins.
            IsOwner = Commandcenter.OwnerUserId == logonService.User.Id;

            AllUnitEquipments.Clear();
            // Values whose name starts with Custom are kept only when the commandcenter defines a
            // custom equipment with the same number. If CustomEquipments is null, every custom
            // value is left out.
            foreach (UnitEquipment equipment in Enum.GetValues(typeof(UnitEquipment)).Cast<UnitEquipment>())
            {
                bool add = true;
                if (equipment.ToString().StartsWith("Custom"))
                {
                    add = false;
                    if (Commandcenter.CustomEquipments != null)
                    {
                        // Example: a value named Custom3 splits into an empty part and "3", so
                        // number is 3. The value is added only if some custom equipment has Number
                        // 3.
                        int number = int.Parse(equipment.ToString().Split("Custom")[1]);
                        add = Commandcenter.CustomEquipments.Where(customEquipment => customEquipment.Number == number).ToList().Count > 0;
                    }
                }
                if (add) AllUnitEquipments.Add(equipment);
            }

            // With skipArea set, the address list keeps what it holds, including addresses added
            // by AreaAddCommune.
            if (!skipArea)
            {
                Addresses.Clear();
                foreach (com.SIMDispatcher.Shared.Models.Location location in await logonService.Bridge.CommandcenterAddressLocationGetAsync(commandcenterId))
                    Addresses.Add(location.Address);
            }

            // Cleared for every user, so a user who is not the owner sees an empty admin list.
            Admins.Clear();
            if (IsOwner)
            {
                foreach (CommandcenterAdmin admin in await logonService.Bridge.CommandcenterAdminGetAsync(Commandcenter.Id))
                    Admins.Add(admin);
            }

            Keywords.Clear();
            foreach (Keyword keyword in await logonService.Bridge.KeywordGetAsync(Commandcenter.Id))
                Keywords.Add(keyword);

            Missionloads.Clear();
            foreach (Missionload missionload in await logonService.Bridge.MissionloadGetAsync(Commandcenter.Id))
                Missionloads.Add(missionload);

            // One POI can sit in Pois and in one subset at the same time. All lists share the same
            // instance, so an edit through any of them changes one object.
            Pois.Clear();
            PoisHome.Clear();
            PoisPickup.Clear();
            foreach (Poi poi in await logonService.Bridge.PoiGetAsync(Commandcenter.Id))
            {
                if (poi.Category is PoiCategory.Rettungswache or PoiCategory.Feuerwache or PoiCategory.Feuerwehrgerätehaus
                    or PoiCategory.Luftrettungszentrum or PoiCategory.OrtsvereinHiOrg)
                    PoisHome.Add(poi);

                if (poi.Category == PoiCategory.Abholpunkt)
                    PoisPickup.Add(poi);

                Pois.Add(poi);
            }

            Radiogroups.Clear();
            foreach (Radiogroup radiogroup in await logonService.Bridge.RadiogroupGetAsync(Commandcenter.Id))
                Radiogroups.Add(radiogroup);

            Units.Clear();
            foreach (Unit unit in await logonService.Bridge.UnitGetAsync(Commandcenter.Id))
                Units.Add(unit);

            Statuspages.Clear();
            foreach (Statuspage statuspage in await logonService.Bridge.StatuspageGetAsync(Commandcenter.Id))
                Statuspages.Add(statuspage);

            // Removes status page entries whose unit no longer exists, and queues the page so the
            // next save posts the cleaned list. Counting down keeps the indices still to visit
            // valid after RemoveAt. Example: entries for units 5, 7 and 9, with only 5 and 9
            // loaded. At i=2, unit 9 is kept; at i=1, unit 7 is removed; at i=0, unit 5 is kept.
            foreach (Statuspage statuspage in Statuspages)
            {
                for (int i = statuspage.Units.Count - 1; i >= 0; i--)
                {
                    if (Units.All(x => x.Id != statuspage.Units[i].UnitId))
                    {
                        statuspage.Units.RemoveAt(i);
                        // The changed lists are not cleared by Refresh, so entries queued earlier
                        // stay in them.
                        if (!changedStatuspages.Contains(statuspage))
                            changedStatuspages.Add(statuspage);
                    }
                }
            }

            // Passing true lets RefreshErrors show its warning box when a public commandcenter has
            // configuration errors.
            RefreshErrors(true);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Shows the page named by page in FrameContent and creates its view on first use. An unknown
    /// name leaves the frame unchanged.
    /// </summary>
    public void Navigate(string page)
    {
        FrameContent.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
        switch (page)
        {
            case "General":
                generalView ??= new GeneralView(this, logonService);
                FrameContent.Navigate(generalView);
                break;
            case "Area":
                areaView ??= new AreaView(this);
                FrameContent.Navigate(areaView);
                break;
            case "Units":
                // As with the POI view, the unit events are subscribed only when the view is created.
                if (unitsView == null)
                {
                    unitsView = new UnitsView(this);
                    // The sender is the edited unit. Passing it through SelectionChanged(Unit)
                    // queues it for the next save.
                    unitsView.UnitChanged += (sender, _) => SelectionChanged((Unit)sender);
                    unitsView.UnitDeleted += UnitsView_UnitDeleted;
                }
                FrameContent.Navigate(unitsView);
                break;
            case "Pois":
                if (poisView == null)
                {
                    poisView ??= new PoisView(this);
                    // A location picked on the POI map becomes the coordinates of the selected
                    // POI.
                    poisView.PoiSelectedLocation += PoisView_PoiSelectedLocation;
                }
                FrameContent.Navigate(poisView);
                break;
            case "Statuspages":
                statuspagesView ??= new StatuspagesView(this);
                FrameContent.Navigate(statuspagesView);
                break;
            case "Radiogroups":
                radiogroupsView ??= new RadiogroupsView(this);
                FrameContent.Navigate(radiogroupsView);
                break;
            case "Missionloads":
                missionloadsView ??= new MissionloadsView(this);
                FrameContent.Navigate(missionloadsView);
                break;
            case "Keywords":
                keywordsView ??= new KeywordsView(this);
                FrameContent.Navigate(keywordsView);
                break;
            case "Errors":
                errorView ??= new ErrorViews(this);
                FrameContent.Navigate(errorView);
                break;
            case "GIS":
                gisView ??= new GisView(this);
                FrameContent.Navigate(gisView);
                break;
        }
    }

    /// <summary>
    /// Sets both the address object and its id, so the two agree when the commandcenter is posted.
    /// A null address, or no loaded commandcenter, leaves everything unchanged.
    /// </summary>
    internal void SetCommandcenterAddress(Address address)
    {
        if (address == null || Commandcenter == null) return;
        Commandcenter.Address = address;
        Commandcenter.AddressId = address.Id;
    }

    /// <summary>
    /// Uploads the image named by the command parameter, which must be a string, and stores the
    /// returned id in HeaderImageId. This goes to the server immediately, not through SaveAsync.
    /// </summary>
    private async void UpdateHeaderImage(object obj)
    {
        try
        {
            Commandcenter.HeaderImageId = await logonService.Bridge.CommandcenterHeaderImagePostAsync(Commandcenter.Id, (string)obj);
            Toast.Show("Neues Banner wurde erfolgreich gespeichert.", "Information");
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Runs the create, duplicate, delete or popup-toggle action named by the string parameter.
    /// Creates and deletes go to the server at once, not through the changed lists. The id returned
    /// by a post is written into the new object before it joins the collections. Invalid input and
    /// unknown names return without a message, and a ClientError outside the delete loops ends the
    /// action with a toast.
    /// </summary>
    private async void DataAction(object obj)
    {
        try
        {
            // Collects failures from the delete loops. Each failure adds a line with the kind of
            // item, the item itself and the server message, and all of them are shown in one
            // dialog at the end.
            string errors = "";
            switch ((string)obj)
            {
                #region Poi
                case "PoiNewToggle":
                    IsOpenNewPoi = !IsOpenNewPoi;
                    break;
                case "PoiNew":
                    // A blank name ends the action silently. The popup stays open and keeps its
                    // input.
                    if (string.IsNullOrWhiteSpace(PoiNewName)) return;
                    Poi newPoi = new()
                    {
                        Name = PoiNewName,
                        Category = PoiNewCategory
                    };
                    // Not added to changedPoi, because the post has already stored it. Later edits
                    // are queued when the POI is selected.
                    newPoi.Id = await logonService.Bridge.PoiPostAsync(Commandcenter.Id, newPoi);
                    Pois.Add(newPoi);
                    // Uses the same category split as Refresh, so the new POI shows up in the home
                    // or pickup lists without a reload.
                    switch (newPoi.Category)
                    {
                        case PoiCategory.Abholpunkt:
                            PoisPickup.Add(newPoi);
                            break;
                        case PoiCategory.Rettungswache:
                        case PoiCategory.Feuerwache:
                        case PoiCategory.Feuerwehrgerätehaus:
                        case PoiCategory.Luftrettungszentrum:
                        case PoiCategory.OrtsvereinHiOrg:
                            PoisHome.Add(newPoi);
                            break;
                    }

                    PoiNewName = "";
                    IsOpenNewPoi = false;
                    break;
                case "PoiDelete":
                    // One confirmation covers the whole selection. If one POI fails, it is
                    // reported and the loop goes on with the rest.
                    if (!Dialog.ShowYesNo($"{SelectedPois.Count} POI wirklich löschen?", "Eine Wiederherstellung der Daten ist nicht möglich.")) break;
                    // Counting down keeps the earlier indices valid in case the selection shrinks
                    // as items leave the collection.
                    for (int i = SelectedPois.Count - 1; i >= 0; i--)
                    {
                        if (SelectedPois[i] is not Poi poi) continue;
                        try
                        {
                            await logonService.Bridge.PoiDeleteAsync(Commandcenter.Id, poi.Id);
                            changedPoi.Remove(poi);
                            Pois.Remove(poi);
                        }
                        catch (ClientError ex)
                        {
                            errors += $"{Environment.NewLine}\t- POI: {poi} ({ex.Message})";
                        }
                    }
                    break;
                #endregion

                #region Unit
                case "UnitNewToggle":
                    IsOpenNewUnit = !IsOpenNewUnit;
                    break;
                case "UnitNew":
                    // All four inputs are required, because the new unit stores the home POI and
                    // the radio group by id.
                    if (string.IsNullOrWhiteSpace(UnitNewCallsign) || string.IsNullOrWhiteSpace(UnitNewCallsignShort) ||
                        UnitNewHome == null || UnitNewRadiogroup == null) return;

                    // A clash on either callsign blocks the create; the comparison ignores case
                    // and uses the invariant culture. Example: an existing unit "Unit 1" blocks a
                    // new "unit 1", even when the short callsigns differ.
                    if (Units.Any(x => x.Callsign.Equals(UnitNewCallsign, System.StringComparison.InvariantCultureIgnoreCase) || x.CallsignShort.Equals(UnitNewCallsignShort, System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Toast.Show("Rettungsmittel müssen einen einzigartigen Funkrufnamen haben (Rettungsmittel existiert bereits).", "Fehler", true);
                        break;
                    }

                    Unit newUnit = new()
                    {
                        Callsign = UnitNewCallsign,
                        CallsignShort = UnitNewCallsignShort,
                        Category = UnitNewCategory,
                        PoiId = UnitNewHome.Id,
                        RadiogroupId = UnitNewRadiogroup.Id
                    };
                    newUnit.Id = await logonService.Bridge.UnitPostAsync(Commandcenter.Id, newUnit);
                    Units.Add(newUnit);

                    UnitNewCallsign = "";
                    UnitNewCallsignShort = "";
                    IsOpenNewUnit = false;
                    break;
                case "UnitDelete":
                    if (!Dialog.ShowYesNo($"{SelectedUnits.Count} Rettungsmittel wirklich löschen?", "Eine Wiederherstellung der Daten ist nicht möglich.")) break;
                    for (int i = SelectedUnits.Count - 1; i >= 0; i--)
                    {
                        if (SelectedUnits[i] is not Unit unit) continue;
                        try
                        {
                            await logonService.Bridge.UnitDeleteAsync(Commandcenter.Id, unit.Id);
                            // Taken out of changedUnits first, so a later save does not post the
                            // deleted unit again.
                            changedUnits.Remove(unit);
                            Units.Remove(unit);
                        }
                        catch (ClientError ex)
                        {
                            errors += $"{Environment.NewLine}\t- Rettungsmittel: {unit} ({ex.Message})";
                        }
                    }
                    break;
                #endregion

                #region Radiogroup
                case "RadiogroupNewToggle":
                    IsOpenNewRadiogroup = !IsOpenNewRadiogroup;
                    break;
                case "RadiogroupNew":
                    if (string.IsNullOrWhiteSpace(RadiogroupNewName)) return;
                    // The commandcenter callsign of a new radio group is built from the
                    // commandcenter's name with a fixed prefix.
                    Radiogroup newRadiogroup = new()
                    {
                        Name = RadiogroupNewName,
                        CommandcenterCallsign = $"Leitstelle {Commandcenter.Name}"
                    };
                    newRadiogroup.Id = await logonService.Bridge.RadiogroupPostAsync(Commandcenter.Id, newRadiogroup);
                    Radiogroups.Add(newRadiogroup);

                    RadiogroupNewName = "";
                    IsOpenNewRadiogroup = false;
                    break;
                case "RadiogroupDelete":
                    if (!Dialog.ShowYesNo($"{SelectedRadiogroups.Count} {(SelectedRadiogroups.Count == 1 ? "Digitalfunkgruppe" : "Digitalfunkgruppen")} wirklich löschen?", "Eine Wiederherstellung der Daten ist nicht möglich.")) break;
                    for (int i = SelectedRadiogroups.Count - 1; i >= 0; i--)
                    {
                        if (SelectedRadiogroups[i] is not Radiogroup radiogroup) continue;
                        try
                        {
                            await logonService.Bridge.RadiogroupDeleteAsync(Commandcenter.Id, radiogroup.Id);
                            changedRadiogroup.Remove(radiogroup);
                            Radiogroups.Remove(radiogroup);
                        }
                        catch (ClientError ex)
                        {
                            errors += $"{Environment.NewLine}\t- Digitalfunkgruppe: {radiogroup} ({ex.Message})";
                        }
                    }
                    break;
                #endregion

                #region Statuspage
                case "StatuspageNewToggle":
                    IsOpenNewStatuspage = !IsOpenNewStatuspage;
                    break;
                case "StatuspageNew":
                    if (string.IsNullOrWhiteSpace(StatuspageNewName)) return;
                    // Starts with an empty unit list, so StatuspageAddUnit and the cleanup in
                    // Refresh find a list.
                    Statuspage newStatuspage = new()
                    {
                        Name = StatuspageNewName,
                        Units = []
                    };
                    newStatuspage.Id = await logonService.Bridge.StatuspagePostAsync(Commandcenter.Id, newStatuspage);
                    Statuspages.Add(newStatuspage);

                    StatuspageNewName = "";
                    IsOpenNewStatuspage = false;
                    break;
                case "StatuspageDelete":
                    if (!Dialog.ShowYesNo($"{SelectedStatuspages.Count} {(SelectedStatuspages.Count == 1 ? "Statusseite" : "Statusseiten")} wirklich löschen?", "Eine Wiederherstellung der Daten ist nicht möglich.")) break;
                    for (int i = SelectedStatuspages.Count - 1; i >= 0; i--)
                    {
                        if (SelectedStatuspages[i] is not Statuspage statuspage) continue;
                        try
                        {
                            await logonService.Bridge.StatuspageDeleteAsync(Commandcenter.Id, statuspage.Id);
                            changedStatuspages.Remove(statuspage);
                            Statuspages.Remove(statuspage);
                        }
                        catch (ClientError ex)
                        {
                            errors += $"{Environment.NewLine}\t- Statusseite: {statuspage} ({ex.Message})";
                        }
                    }
                    break;
                #endregion

                #region Keyword
                case "KeywordNewToggle":
                    IsOpenNewKeyword = !IsOpenNewKeyword;
                    break;
                case "KeywordNew":
                    if (string.IsNullOrWhiteSpace(KeywordNewName)) return;
                    // Keywords must have unique names, compared the same way as unit callsigns.
                    // Equipment is added later through KeywordAddEquipment.
                    if (Keywords.Any(x => x.Name.Equals(KeywordNewName, System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Toast.Show("Stichwörter müssen einen einzigartigen Namen haben (Stichwort existiert bereits).", "Fehler", true);
                        break;
                    }

                    Keyword newKeyword = new()
                    {
                        Name = KeywordNewName,
                        RequiredEquipment = []
                    };

                    newKeyword.Id = await logonService.Bridge.KeywordPostAsync(Commandcenter.Id, newKeyword);
                    Keywords.Add(newKeyword);

                    KeywordNewName = "";
                    IsOpenNewKeyword = false;
                    break;
                case "KeywordDuplicate":
                    // The suffix number is one more than the count of keywords whose names start
                    // with the selected name. Example: with "Alpha" and "Alpha (2)" present, count
                    // is 3 and the copy is named "Alpha (3)". The copy is posted as a new keyword
                    // and receives its own id.
                    int count = Keywords.Count(x => x.Name.StartsWith(SelectedKeyword.Name, System.StringComparison.InvariantCultureIgnoreCase)) + 1;
                    Keyword duplicateKeyword = SelectedKeyword.Copy();
                    duplicateKeyword.Name += $" ({count})";
                    duplicateKeyword.Id = await logonService.Bridge.KeywordPostAsync(Commandcenter.Id, duplicateKeyword);
                    Keywords.Add(duplicateKeyword);
                    break;
                case "KeywordDelete":
                    if (!Dialog.ShowYesNo($"{SelectedKeywords.Count} {(SelectedKeywords.Count == 1 ? "Stichwort" : "Stichwörter")} wirklich löschen?", "Eine Wiederherstellung der Daten ist nicht möglich.")) break;
                    for (int i = SelectedKeywords.Count - 1; i >= 0; i--)
                    {
                        if (SelectedKeywords[i] is not Keyword keyword) continue;
                        try
                        {
                            await logonService.Bridge.KeywordDeleteAsync(Commandcenter.Id, keyword.Id);
                            changedKeywords.Remove(keyword);
                            Keywords.Remove(keyword);
                        }
                        catch (ClientError ex)
                        {
                            errors += $"{Environment.NewLine}\t- Stichwort: {keyword} ({ex.Message})";
                        }
                    }
                    break;
                #endregion
                default:
                    return;
            }

            // Shown only when at least one delete failed. Items that were deleted are already gone
            // from the lists.
            if (!string.IsNullOrWhiteSpace(errors))
                Dialog.Show("Nicht alles hat geklappt", "Folgende Fehler sind aufgetreten:" + Environment.NewLine + errors);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Queues the unit for the next save. A selection counts as a change on its own, and the
    /// Contains check keeps each instance in the list only once.
    /// </summary>
    private void SelectionChanged(Unit unit)
    {
        if (unit == null) return;
        if (!changedUnits.Contains(unit))
            changedUnits.Add(unit);
    }

    /// <summary>
    /// Besides queueing the POI, centers the map on the POI's stored coordinates, puts a single
    /// marker there and sets the zoom to 18.
    /// </summary>
    private void SelectionChanged(Poi poi)
    {
        if (poi == null) return;
        MapCenter = new Location()
        {
            Latitude = poi.Lat,
            Longitude = poi.Lng
        };
        PoiMapLocation.Clear();
        PoiMapLocation.Add(MapCenter);
        MapZoomLevel = 18;
        if (!changedPoi.Contains(poi))
            changedPoi.Add(poi);
    }

    private void SelectionChanged(Radiogroup radiogroup)
    {
        if (radiogroup == null) return;
        if (!changedRadiogroup.Contains(radiogroup))
            changedRadiogroup.Add(radiogroup);
    }

    private void SelectionChanged(Statuspage statuspage)
    {
        if (statuspage == null) return;
        if (!changedStatuspages.Contains(statuspage))
            changedStatuspages.Add(statuspage);
    }

    /// <summary>
    /// Public, so it can be called from outside this class as well as from the SelectedMissionload
    /// watcher.
    /// </summary>
    public void SelectionChanged(Missionload missionload)
    {
        if (missionload == null) return;
        if (!changedMissionloads.Contains(missionload))
            changedMissionloads.Add(missionload);
    }

    private void SelectionChanged(Keyword keyword)
    {
        if (keyword == null) return;
        if (!changedKeywords.Contains(keyword))
            changedKeywords.Add(keyword);
    }

    /// <summary>
    /// Clears the commune choice and the commune list first, so communes of the previous state
    /// never remain. It then loads the communes of the new state. It runs as async void from the
    /// property watcher, so its errors are handled here.
    /// </summary>
    private async void SelectionChanged(AddressState addressState)
    {
        try
        {
            AreaSelectedCommune = null;
            AreaCommunes.Clear();
            if (addressState == null) return;

            foreach (AddressCommune commune in await logonService.Bridge.AddressCommunesGetAsync(addressState.StateId))
                AreaCommunes.Add(commune);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Clearing AreaSelectedState fires the state handler, which clears the communes too. The
    /// states of the new country are then loaded from the server.
    /// </summary>
    private async void SelectionChanged(Country? country)
    {
        try
        {
            AreaSelectedState = null;
            AreaStates.Clear();
            if (country == null) return;

            foreach (AddressState state in await logonService.Bridge.AddressStatesGetAsync(country.Value))
                AreaStates.Add(state);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Geocodes the chosen test address and house number and moves the GIS map there at zoom 18. No
    /// marker is set and nothing is saved. A missing address, or a result that is not exactly two
    /// numbers, does nothing.
    /// </summary>
    private async void TestGis(object obj)
    {
        try
        {
            if (SelectedTestGisAddress == null) return;
            if (await GetCordsAsync(SelectedTestGisAddress, HouseNumberTestGisAddress) is not double[] cords || cords.Length
                != 2) return;
            MapCenter = new Location()
            {
                Latitude = cords[0],
                Longitude = cords[1]
            };
            MapZoomLevel = 18;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// e.Value is used as the whole header value. The constructor, by contrast, builds "Bearer "
    /// plus the token itself.
    /// </summary>
    private void LogonService_AuthHeaderChanged(object sender, LogonService.AuthHeaderChangedEventArgs e)
    {
        restServiceR1.PatchHeader("Authorization", e.Value);
    }

    /// <summary>
    /// Rebuilds Errors from the current collections through Commandcenter.GetErrors. A public
    /// commandcenter with any entry of level Error is switched to not public in memory. The warning
    /// box appears only when called from Refresh. Example: three entries, one of level Error, give
    /// NoErrors false.
    /// </summary>
    private void RefreshErrors(bool fromRefresh = false)
    {
        Errors.Clear();
        foreach (CommandcenterError v in Commandcenter.GetErrors(Units, Pois, Statuspages, Missionloads, Keywords, Radiogroups))
            Errors.Add(v);

        if (Commandcenter.IsPublic)
        {
            if (Errors.Count(v => v.Level == CommandcenterErrorLevel.Error) > 0)
            {
                if (fromRefresh)
                    System.Windows.MessageBox.Show("Es wurden Konfigurationsfehler festgestellt. Die Leitstelle wird bei dem nächsten Speichervorgang auf \"nicht öffentlich\" gesetzt, falls diese nicht behoben werden. Setze die Leitstelle auf \"öffentlich\", wenn die Fehler behoben wurden.", "Fehler erkannt", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                Commandcenter.IsPublic = false;
            }
        }

        NoErrors = Errors.Count(v => v.Level == CommandcenterErrorLevel.Error) == 0;
    }

    /// <summary>
    /// Saves all data to the server.
    /// First Commandcenter is saved, because other data might be dependent on the commandcenter.
    /// </summary>
    private async Task SaveAsync()
    {
        // Returns at once while another operation holds IsProcessing, so a second click on save
        // does nothing.
        if (IsProcessing) return;

        try
        {
            IsProcessing = true;
            // Runs before the commandcenter post, so an IsPublic switched off by the error check
            // is what gets saved.
            RefreshErrors();

            List<CommandcenterUpdateError> errors = [];

            #region Commandcenter
            // A failed commandcenter post is recorded, and the other sections still run.
            try
            {
                await logonService.Bridge.CommandcenterPostAsync(Commandcenter.Id, Commandcenter);
            }
            catch (ClientError ex)
            {
                errors.Add(new CommandcenterUpdateError("Commandcenter", Commandcenter.ToString(), ex.Message));
            }
            #endregion

            #region Missionloads
            // Mission loads are the only kind reconciled by deletion here: every mission load on
            // the server whose id is missing locally is deleted. These deletes are not wrapped per
            // item, so a ClientError ends the whole save through the outer catch, after the
            // commandcenter has already been posted.
            List<Missionload> savedMissionloads = [];
            List<Missionload> existingMissionloads = await logonService.Bridge.MissionloadGetAsync(Commandcenter.Id);
            foreach (Missionload missionload in existingMissionloads)
            {
                if (Missionloads.All(x => x.Id != missionload.Id))
                    await logonService.Bridge.MissionloadDeleteAsync(Commandcenter.Id, missionload.Id);
            }

            // Items with an Id below 1 have never been posted; they are created and receive the
            // server id. Other items are updated by id. Only successful items join the saved list,
            // so a failed item stays queued for the next save.
            foreach (Missionload missionload in changedMissionloads)
            {
                try
                {
                    if (missionload.Id < 1)
                    {
                        Missionload foundMissionload = missionload;
                        foundMissionload.Id = await logonService.Bridge.MissionloadPostAsync(Commandcenter.Id, missionload);
                        foundMissionload = null;
                    }
                    else
                        await logonService.Bridge.MissionloadPostAsync(Commandcenter.Id, missionload.Id, missionload);
                    savedMissionloads.Add(missionload);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Missionload", missionload.ToString(), ex.Message));
                }
            }
            #endregion

            #region Keywords
            List<Keyword> savedKeywords = [];
            // Same create-or-update pattern as mission loads. Keywords deleted in DataAction are
            // already gone from the server and from this list.
            foreach (Keyword keyword in changedKeywords)
            {
                try
                {
                    if (keyword.Id < 1)
                    {
                        Keyword foundKeyword = keyword;
                        foundKeyword.Id = await logonService.Bridge.KeywordPostAsync(Commandcenter.Id, keyword);
                        foundKeyword = null;
                    }
                    else
                        await logonService.Bridge.KeywordPostAsync(Commandcenter.Id, keyword.Id, keyword);

                    savedKeywords.Add(keyword);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Keyword", keyword.ToString(), ex.Message));
                }
            }
            #endregion

            #region Pois
            List<Poi> savedPois = [];
            // POIs whose coordinates or hospital departments changed are posted here along with
            // any other edits made through bindings.
            foreach (Poi poi in changedPoi)
            {
                try
                {
                    if (poi.Id < 1)
                    {
                        Poi foundPoi = poi;
                        foundPoi.Id = await logonService.Bridge.PoiPostAsync(Commandcenter.Id, poi);
                        foundPoi = null;
                    }
                    else
                        await logonService.Bridge.PoiPostAsync(Commandcenter.Id, poi.Id, poi);
                    savedPois.Add(poi);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Poi", poi.ToString(), ex.Message));
                }
            }
            #endregion

            #region Radiogroups
            List<Radiogroup> savedRadiogroups = [];
            foreach (Radiogroup radioGroup in changedRadiogroup)
            {
                try
                {
                    if (radioGroup.Id < 1)
                    {
                        Radiogroup foundRadioGroup = radioGroup;
                        foundRadioGroup.Id = await logonService.Bridge.RadiogroupPostAsync(Commandcenter.Id, radioGroup);
                        foundRadioGroup = null;
                    }
                    else
                        await logonService.Bridge.RadiogroupPostAsync(Commandcenter.Id, radioGroup.Id, radioGroup);
                    savedRadiogroups.Add(radioGroup);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Radiogroup", radioGroup.ToString(), ex.Message));
                }
            }
            #endregion

            #region Units
            // Units come after POIs and radio groups, whose ids they carry in PoiId and
            // RadiogroupId, and before status pages, whose entries carry UnitId.
            List<Unit> savedUnits = [];
            foreach (Unit unit in changedUnits)
            {
                try
                {
                    if (unit.Id < 1)
                    {
                        Unit foundUnit = unit;
                        foundUnit.Id = await logonService.Bridge.UnitPostAsync(Commandcenter.Id, unit);
                        foundUnit = null;
                    }
                    else
                        await logonService.Bridge.UnitPostAsync(Commandcenter.Id, unit.Id, unit);
                    savedUnits.Add(unit);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Unit", unit.ToString(), ex.Message));
                }
            }
            #endregion

            #region Statuspages
            List<Statuspage> savedStatuspages = [];
            // Also posts status pages queued by Refresh after entries for missing units were
            // removed.
            foreach (Statuspage statuspage in changedStatuspages)
            {
                try
                {
                    if (statuspage.Id < 1)
                    {
                        Statuspage foundStatuspage = statuspage;
                        foundStatuspage.Id = await logonService.Bridge.StatuspagePostAsync(Commandcenter.Id, statuspage);
                        foundStatuspage = null;
                    }
                    else
                        await logonService.Bridge.StatuspagePostAsync(Commandcenter.Id, statuspage.Id, statuspage);
                    savedStatuspages.Add(statuspage);
                }
                catch (ClientError ex)
                {
                    errors.Add(new CommandcenterUpdateError("Statuspage", statuspage.ToString(), ex.Message));
                }
            }
            #endregion

            #region Remove Items
            // Removal happens only after all sections have run, so none of the foreach loops above
            // iterates a list that is changing. Failed items remain queued.
            foreach (Poi poi in savedPois)
                changedPoi.Remove(poi);

            foreach (Unit unit in savedUnits)
                changedUnits.Remove(unit);

            foreach (Keyword keyword in savedKeywords)
                changedKeywords.Remove(keyword);

            foreach (Missionload missionload in savedMissionloads)
                changedMissionloads.Remove(missionload);

            foreach (Statuspage statuspage in savedStatuspages)
                changedStatuspages.Remove(statuspage);

            foreach (Radiogroup radiogroup in savedRadiogroups)
                changedRadiogroup.Remove(radiogroup);
            #endregion

            #region Show Toast
            using TaskDialog taskDialog = new();
            // Joins the recorded errors, with a blank line between each pair.
            string errorString = "";
            foreach (CommandcenterUpdateError error in errors)
            {
                if (!string.IsNullOrWhiteSpace(errorString))
                    errorString += Environment.NewLine + Environment.NewLine;
                errorString += error?.ToString();
            }

            // When errors exist, a task dialog lists them in its expandable details and no reload
            // happens, so local edits stay on screen.
            if (!string.IsNullOrWhiteSpace(errorString))
            {
                taskDialog.WindowTitle = "Alle Änderungen konnten nicht gespeichert werden.";
                taskDialog.MainInstruction = $"Es sind {errors.Count} Fehler vorhanden";
                taskDialog.Content = "Die Leitstelle wurde erfolgreich gespeichert, jedoch wurden Fehler festgestellt.";
                taskDialog.ExpandedInformation = errorString;
                taskDialog.Footer = "Details für genaue Fehlerbeschreibungen...";
                taskDialog.FooterIcon = TaskDialogIcon.Error;
                taskDialog.EnableHyperlinks = true;
                TaskDialogButton button = new(ButtonType.Ok);
                taskDialog.Buttons.Add(button);
                taskDialog.ShowDialog();
            }
            else
            {
                // Without errors, everything except the addresses is reloaded. afterSave is passed
                // because IsProcessing is still set at this point, and the success toast follows.
                // If no ToastWindow is registered, nothing is shown.
                ToastWindow toastWindow = ServiceProviderFactory.ServiceProvider.GetService<ToastWindow>();
                if (errors.Count < 1)
                {
                    await Refresh(Commandcenter.Id, true, true);
                    toastWindow?.SetOptions("Alle Änderungen wurden erfolgreich gespeichert", "Erfolgreich", true);
                }
                toastWindow?.Show();
            }
            #endregion
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Adds the chosen friend as an admin by username, then reloads the whole admin list from the
    /// server instead of adding a row locally.
    /// </summary>
    private async void AdminAddFriend(object obj)
    {
        if (CommandcenterAdminsSelectedFriend == null || IsProcessing) return;
        try
        {
            IsProcessing = true;
            await logonService.Bridge.CommandcenterAdminPostAsync(Commandcenter.Id, CommandcenterAdminsSelectedFriend.NotMeUsername);
            Admins.Clear();
            foreach (CommandcenterAdmin admin in await logonService.Bridge.CommandcenterAdminGetAsync(Commandcenter.Id))
                Admins.Add(admin);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    private async void AdminRemoveFriend(object obj)
    {
        // The admins to remove come from the command parameter, not from a selected property: one
        // admin, or the rows deleted in the grid.
        List<CommandcenterAdmin> admins = obj is List<object> records ? records.OfType<CommandcenterAdmin>().ToList() : obj is CommandcenterAdmin admin ? [admin] : [];
        // Nothing happens with an empty selection or while another operation is running.
        if (admins.Count == 0 || IsProcessing) return;
        try
        {
            IsProcessing = true;
            // Deletes one admin at a time. A ClientError stops the loop, so later admins are not
            // removed and the list is not reloaded.
            foreach (CommandcenterAdmin item in admins)
                await logonService.Bridge.CommandcenterAdminDeleteAsync(Commandcenter.Id, item.UserId);
            Admins.Clear();
            foreach (CommandcenterAdmin item in await logonService.Bridge.CommandcenterAdminGetAsync(Commandcenter.Id))
                Admins.Add(item);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Adds every district of the selected commune's cities that is not already an area, with
    /// Increase set to 1, and loads each new district's addresses. The Areas check sees areas added
    /// earlier in the same run. Example: two cities with three districts each, one already present,
    /// add five areas in 1 + 2 + 5 server calls. The areas reach the server with the next save.
    /// </summary>
    private async void AreaAddCommune(object obj)
    {
        if (IsProcessing) return;
        try
        {
            IsProcessing = true;
            Commandcenter.Areas ??= [];

            foreach (AddressCity city in await logonService.Bridge.AddressCitiesGetAsync(AreaSelectedCommune.CommuneId))
            {
                List<AddressDistrict> districts = await logonService.Bridge.AddressDistrictsGetAsync(city.CityId);
                foreach (AddressDistrict district in districts.Where(district => Commandcenter.Areas.All(area => area.DistrictId != district.DistrictId)))
                {
                    Commandcenter.Areas.Add(new CommandcenterArea()
                    {
                        DistrictId = district.DistrictId,
                        DistrictName = district.DistrictName,
                        DistrictZip = district.DistrictZip,
                        Increase = 1
                    });

                    foreach (Address address in await logonService.Bridge.AddressAddressesGetAsync(district.DistrictId))
                        Addresses.Add(address);
                }
            }
            Toast.Show("Die Gebiete wurden dem Einsatzgebiet hinzugefügt.", "Information");
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Adds the chosen language unless it is already present. This changes only the in-memory
    /// commandcenter, which every save posts.
    /// </summary>
    private void CommandcenterAddLanguage(object obj)
    {
        Commandcenter.Languages ??= [];
        if (!Commandcenter.Languages.Contains(CommandcenterAddSelectedLanguage))
            Commandcenter.Languages.Add(CommandcenterAddSelectedLanguage);
    }

    /// <summary>
    /// Adds the chosen option unless it is already present. The change reaches the server with the
    /// next save.
    /// </summary>
    private void CommandcenterAddOption(object obj)
    {
        Commandcenter.Options ??= [];
        if (!Commandcenter.Options.Contains(CommandcenterAddSelectedOption))
            Commandcenter.Options.Add(CommandcenterAddSelectedOption);
    }

    /// <summary>
    /// Removing a language that is not in the list leaves the list unchanged.
    /// </summary>
    private void CommandcenterRemoveLanguage(object obj)
    {
        Commandcenter.Languages ??= [];
        Commandcenter.Languages.Remove(CommandcenterRemoveSelectedLanguage);
    }

    /// <summary>
    /// Removing an option that is not in the list leaves the list unchanged. The null-coalescing
    /// makes sure the later post always carries a list.
    /// </summary>
    private void CommandcenterRemoveOption(object obj)
    {
        Commandcenter.Options ??= [];
        Commandcenter.Options.Remove(CommandcenterRemoveSelectedOption);
    }

    /// <summary>
    /// Deletes the commandcenter on the server without asking for confirmation here, and then
    /// raises CommandcenterDeleted.
    /// </summary>
    private async void DeleteCommandcenter(object obj)
    {
        if (IsProcessing) return;
        try
        {
            IsProcessing = true;
            await logonService.Bridge.CommandcenterDeleteAsync(Commandcenter.Id);
            CommandcenterDeleted?.Invoke(this, EventArgs.Empty);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Appends the chosen equipment to the selected keyword, even if it is already there, and
    /// queues the keyword for saving.
    /// </summary>
    private void KeywordAddEquipment(object obj)
    {
        if (SelectedKeyword == null) return;
        SelectedKeyword.RequiredEquipment ??= [];
        SelectedKeyword.RequiredEquipment.Add(KeywordAddSelectedEquipment);
        if (!changedKeywords.Contains(SelectedKeyword))
            changedKeywords.Add(SelectedKeyword);
    }

    /// <summary>
    /// Removes one occurrence of the chosen equipment and queues the keyword, even if nothing was
    /// removed.
    /// </summary>
    private void KeywordRemoveEquipment(object obj)
    {
        if (SelectedKeyword == null) return;
        SelectedKeyword.RequiredEquipment ??= [];
        SelectedKeyword.RequiredEquipment.Remove(KeywordRemoveSelectedEquipment);
        if (!changedKeywords.Contains(SelectedKeyword))
            changedKeywords.Add(SelectedKeyword);
    }

    /// <summary>
    /// Opens the mass import window with the commandcenter id and the shared Addresses collection.
    /// If no window is registered in the service provider, nothing happens.
    /// </summary>
    private void MassImport(object obj)
    {
        MassImportWindow massImportWindow = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<MassImportWindow>(ServiceProviderFactory.ServiceProvider);
        massImportWindow?.ViewModel.SetCommandcenterId(Commandcenter.Id, Addresses);
        massImportWindow?.Show();
    }

    /// <summary>
    /// Adds the chosen department only if it is not already present, but queues the POI in either
    /// case.
    /// </summary>
    private void PoiAddHospitalDepartment(object obj)
    {
        if (SelectedPoi == null) return;
        SelectedPoi.HospitalDepartments ??= [];
        if (!SelectedPoi.HospitalDepartments.Contains(PoiAddSelectedHospitalDepartment))
            SelectedPoi.HospitalDepartments.Add(PoiAddSelectedHospitalDepartment);
        if (!changedPoi.Contains(SelectedPoi))
            changedPoi.Add(SelectedPoi);
    }

    /// <summary>
    /// Geocodes the selected POI from its address, looked up in Addresses by AddressId, and its
    /// street number. It then stores the coordinates, queues the POI and centers the map with a
    /// marker at zoom 18. An address that is not found yields null, and nothing changes.
    /// </summary>
    private async void PoiGetCords(object obj)
    {
        try
        {
            if (SelectedPoi == null) return;
            if (await GetCordsAsync(Addresses.FirstOrDefault(x => x.Id == SelectedPoi.AddressId), SelectedPoi.StreetNumber) is not double[] cords || cords.Length != 2) return;
            SelectedPoi.Lat = cords[0];
            SelectedPoi.Lng = cords[1];
            if (!changedPoi.Contains(SelectedPoi))
                changedPoi.Add(SelectedPoi);
            MapCenter = new Location()
            {
                Latitude = cords[0],
                Longitude = cords[1]
            };
            PoiMapLocation.Clear();
            PoiMapLocation.Add(MapCenter);
            MapZoomLevel = 18;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Sends a GET to "geocoding" with the address as the JSON body, plus houseNumber and the
    /// commandcenter's search format as parameters. Callers read the result as latitude then
    /// longitude. A null address, an unsuccessful result or a handled exception returns null.
    /// </summary>
    private async Task<double[]> GetCordsAsync(Address address, string houseNumber)
    {
        try
        {
            if (address == null) return null;
            RestResult result = await restServiceR1.ExecuteWithJsonBodyAsync<double[]>("geocoding", RestSharp.Method.Get, address,
                new("houseNumber", houseNumber), new("searchFormat", Commandcenter.CustomGeocodingSearchFormat));
            return result.Successful ? (double[])result.Result : null;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        return null;
    }

    /// <summary>
    /// Removes the chosen department if present and queues the POI.
    /// </summary>
    private void PoiRemoveHospitalDepartment(object obj)
    {
        if (SelectedPoi == null) return;
        SelectedPoi.HospitalDepartments ??= [];
        SelectedPoi.HospitalDepartments.Remove(PoiRemoveSelectedHospitalDepartment);
        if (!changedPoi.Contains(SelectedPoi))
            changedPoi.Add(SelectedPoi);
    }

    /// <summary>
    /// Takes the coordinates picked on the map for the selected POI and moves the marker there
    /// without recentering the map. The POI is queued for saving.
    /// </summary>
    private void PoisView_PoiSelectedLocation(object sender, PoisView.PoiSelectedLocationEventArgs e)
    {
        if (SelectedPoi == null) return;
        SelectedPoi.Lat = e.Location.Latitude;
        SelectedPoi.Lng = e.Location.Longitude;
        PoiMapLocation.Clear();
        PoiMapLocation.Add(new Location(e.Location.Latitude, e.Location.Longitude));
        if (!changedPoi.Contains(SelectedPoi))
            changedPoi.Add(SelectedPoi);
    }

    /// <summary>
    /// A unit removed from the grid is deleted on the server too.
    /// </summary>
    private async void UnitsView_UnitDeleted(object sender, EventArgs e)
    {
        if (sender is not Unit unit) return;
        try
        {
            await logonService.Bridge.UnitDeleteAsync(Commandcenter.Id, unit.Id);
            // Dropped from changedUnits so the next save does not post the deleted unit again.
            // Units itself is not changed here.
            changedUnits.Remove(unit);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Deletes every review of this commandcenter on the server at once, without confirmation. No
    /// local state changes.
    /// </summary>
    private async void RemoveReviews(object obj)
    {
        if (IsProcessing) return;

        try
        {
            IsProcessing = true;
            await logonService.Bridge.CommandcenterReviewDeleteAsync(Commandcenter.Id);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// async void entry point for the save command. SaveAsync handles its own exceptions, so
    /// nothing escapes here.
    /// </summary>
    private async void Save(object obj)
    {
        await SaveAsync();
    }

    /// <summary>
    /// Adds an entry for the chosen unit under the default group label and queues the page. The
    /// same unit can be added more than once.
    /// </summary>
    private void StatuspageAddUnit(object obj)
    {
        if (SelectedStatuspage == null || StatuspageAddSelectedUnit == null) return;
        SelectedStatuspage.Units ??= [];
        SelectedStatuspage.Units.Add(new()
        {
            UnitId = StatuspageAddSelectedUnit.Id,
            Group = "# ohne Gruppe"
        });
        if (!changedStatuspages.Contains(SelectedStatuspage))
            changedStatuspages.Add(SelectedStatuspage);
    }

    /// <summary>
    /// Removes the selected entry from the selected page and queues the page for the next save.
    /// </summary>
    private void StatuspageRemoveUnit(object obj)
    {
        if (SelectedStatuspage == null || SelectedStatuspageUnit == null) return;
        SelectedStatuspage.Units.Remove(SelectedStatuspageUnit);
        if (!changedStatuspages.Contains(SelectedStatuspage))
            changedStatuspages.Add(SelectedStatuspage);
    }

    /// <summary>
    /// Adds the chosen equipment only if the unit lacks it, but queues the unit in either case.
    /// </summary>
    private void UnitAddEquipment(object obj)
    {
        if (SelectedUnit == null) return;
        SelectedUnit.Equipments ??= [];
        if (!SelectedUnit.Equipments.Contains(UnitAddSelectedEquipment))
            SelectedUnit.Equipments.Add(UnitAddSelectedEquipment);
        if (!changedUnits.Contains(SelectedUnit))
            changedUnits.Add(SelectedUnit);
    }

    /// <summary>
    /// Removes the chosen equipment if present and queues the unit for the next save.
    /// </summary>
    private void UnitRemoveEquipment(object obj)
    {
        if (SelectedUnit == null) return;
        SelectedUnit.Equipments ??= [];
        SelectedUnit.Equipments.Remove(UnitRemoveSelectedEquipment);
        if (!changedUnits.Contains(SelectedUnit))
            changedUnits.Add(SelectedUnit);
    }
}
