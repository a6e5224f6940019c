/*
 * Code-behind for the points-of-interest admin page, with a grid of Poi records, a map and a
 * hospital department list bound to the shared AdminViewModel. The constructor adds an address
 * combo box column in code. The AutoGeneratingColumn handler hides, relabels and restricts the
 * columns the grid generates. A double-click on the map becomes a geographic Location, published
 * through the PoiSelectedLocation event. The Delete key in the hospital department list runs the
 * view model's remove command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared;
using com.SIMDispatcher.Shared.Models;
using MapControl;
using Location = MapControl.Location;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class PoisView : Page
{
    private readonly AdminViewModel viewModel;

    public PoisView(AdminViewModel viewModel)
    {
        this.viewModel = viewModel;

        DataContext = this.viewModel;
        InitializeComponent();

        // This runs after InitializeComponent because DataGrid exists only then. The column edits
        // AddressId: it lists viewModel.Addresses using the DataTemplateComboBox template from
        // this page's resources and stores the Id of the chosen address.
        var addressComboBoxColumn = new GridComboBoxColumn
        {
            HeaderText = "Adresse",
            SelectedValuePath = "Id",
            ItemsSource = this.viewModel.Addresses,
            MappingName = "AddressId",
            ItemTemplate = (DataTemplate)Resources["DataTemplateComboBox"]
        };

        DataGrid.Columns.Add(addressComboBoxColumn);
    }

    /// <summary>
    /// Carries the map position picked by a double-click; because Location is required, every
    /// instance must set it in its initializer.
    /// </summary>
    public class PoiSelectedLocationEventArgs : EventArgs 
    {
        public required Location Location { get; init; }
    }

    public delegate void PoiSelectedLocationEventHandler(object sender, PoiSelectedLocationEventArgs e);

    /// <summary>
    /// The event is null while nobody subscribes, which the ?.Invoke below allows for.
    /// </summary>
    public event PoiSelectedLocationEventHandler? PoiSelectedLocation;

    private void Map_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only a click count of exactly 2 raises the event; single clicks and triple clicks (count
        // 3) are ignored.
        if (e.ClickCount is not 2) { return; }
        // ViewToLocation turns the click position, measured relative to PoiMap, into map
        // coordinates.
        PoiSelectedLocation?.Invoke(this,
            new PoiSelectedLocationEventArgs() { Location = PoiMap.ViewToLocation(e.GetPosition(PoiMap)) });
    }

    private void ListBoxHospitalDepartments_OnKeyDown_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            // The command runs with a null parameter, so the department to remove is not taken
            // from the sender list here.
            viewModel.CommandPoiRemoveSelectedHospitalDepartment.Execute(null);
        }
    }

    private void SfDataGrid_OnAutoGeneratingColumn(object sender, AutoGeneratingColumnArgs e)
    {
        // Cancelling the generated column keeps CommandcenterId out of the grid entirely.
        string[] Ignore = new string[] { nameof(Poi.CommandcenterId) };
        if (Ignore.Contains(e.Column.MappingName))
        {
            e.Cancel = true;
            return;
        }

        // Columns not named in the switch keep the grid's defaults. Only Id and AddressId are made
        // read-only here.
        switch (e.Column.MappingName)
        {
            case nameof(Poi.Id):
                e.Column.AllowEditing = false;
                e.Column.AllowSorting = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.Name):
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                break;
            // The cast below needs the generated Category column to be a GridComboBoxColumn; any
            // other column type would throw InvalidCastException.
            case nameof(Poi.Category):
                e.Column.HeaderText = Loc.G_POI_CATEGORY;
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplatePoiCategory"];
                break;
            // This column shows the raw id read-only, while the combo box column added in the
            // constructor maps the same property for choosing an address.
            case nameof(Poi.AddressId):
                e.Column.HeaderText = "Adresse #ID";
                e.Column.AllowEditing = false;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case nameof(Poi.StreetNumber):
                e.Column.HeaderText = Loc.G_POI_STREETNUMBER;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowSorting = false;
                break;
            case nameof(Poi.SearchTags):
                e.Column.HeaderText = Loc.G_POI_SEARCHTAGS;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            // Lat and Lng show six decimals, as in 52.520008, about 0.11 m of latitude. Their
            // GridNumericColumn casts need that column type, just as Category needs its combo box
            // type.
            case nameof(Poi.Lat):
                e.Column.HeaderText = Loc.G_POI_LAT;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowSorting = false;
                ((GridNumericColumn)e.Column).NumberDecimalDigits = 6;
                break;
            case nameof(Poi.Lng):
                e.Column.HeaderText = Loc.G_POI_LNG;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowSorting = false;
                ((GridNumericColumn)e.Column).NumberDecimalDigits = 6;
                break;
            case nameof(Poi.VerbalName):
                e.Column.HeaderText = Loc.G_POI_VERBALNAME;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case nameof(Poi.GermanGenus):
                e.Column.HeaderText = Loc.G_POI_GERMANGENUS;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case nameof(Poi.UnitsDispatchTogether):
                e.Column.HeaderText = Loc.G_POI_UNITSDISPATCHTOGETHER;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.BonusMalus):
                e.Column.HeaderText = Loc.G_POI_BONUSMALUS;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case nameof(Poi.MaxCareHospital):
                e.Column.HeaderText = Loc.G_POI_MAXCAREHOSPITAL;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.ExternalHospital):
                e.Column.HeaderText = Loc.G_POI_EXTERNALHOSPITAL;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.AutoPatientTransmission):
                e.Column.HeaderText = Loc.G_POI_AUTOPATTRANSMIT;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.FireAlarmSystem):
                e.Column.HeaderText = Loc.G_POI_FIREALARMSYSTEM;
                e.Column.AllowGrouping = false;
                break;
            case nameof(Poi.ShowObjectNameAsCallerNumber):
                e.Column.HeaderText = Loc.G_POI_SHOWOBJECTNAMEASNUMBER;
                e.Column.AllowGrouping = false;
                break;
        }
    }
}
