/*
 * Code-behind for the admin unit editor that turns grid and list edits into UnitChanged and
 * UnitDeleted notifications. The constructor binds the admin view model and adds three lookup
 * columns, each mapping an id property to entries of a view model collection. The auto-generation
 * handlers hide key and helper columns and set localized headers and limits on grouping and
 * filtering. Cell edits, drop-down choices, new rows and duty period deletions raise UnitChanged,
 * while each deleted grid record raises UnitDeleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Tools.Controls;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class UnitsView
{
    /// <summary>
    /// Both events pass the affected unit as the sender; the event args are always EventArgs.Empty.
    /// </summary>
    public delegate void UnitChangedEventHandler(Object sender, EventArgs e);
    public delegate void UnitDeletedEventHandler(Object sender, EventArgs e);

    public event UnitChangedEventHandler? UnitChanged = null;
    public event UnitDeletedEventHandler? UnitDeleted = null;

    /// <summary>
    /// The key and selection handlers reach SelectedUnit and the equipment command through this
    /// field.
    /// </summary>
    private readonly AdminViewModel viewModel;

    public UnitsView(AdminViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;

        InitializeComponent();

        // Each combo box column lists the named view model collection and writes the chosen
        // entry's Id into the mapped property. For example, picking an entry of PoisHome stores
        // its Id in PoiId.
        DataGrid.Columns.Add(new GridComboBoxColumn
            {
                HeaderText = "Standort",
                SelectedValuePath = "Id",
                ItemsSource = this.viewModel.PoisHome,
                MappingName = "PoiId",
                ItemTemplate = (DataTemplate)Resources["DataTemplateComboBox"]
            });
        DataGrid.Columns.Add(new GridComboBoxColumn
            {
                HeaderText = Loc.G_UNIT_RADIOGROUP,
                SelectedValuePath = "Id",
                ItemsSource = this.viewModel.Radiogroups,
                MappingName = "RadiogroupId",
                ItemTemplate = (DataTemplate)Resources["DataTemplateComboBox"]
            });
        DataGrid.Columns.Add(new GridComboBoxColumn
        {
            HeaderText = Loc.G_UNIT_DOCTORPOI,
            SelectedValuePath = "Id",
            ItemsSource = this.viewModel.PoisPickup,
            MappingName = "DoctorPoiId",
            ItemTemplate = (DataTemplate)Resources["DataTemplateComboBox"]
        });
    }

    /// <summary>
    /// A multi-row delete raises UnitDeleted once per removed item, with that item as the sender. A
    /// null item list raises nothing.
    /// </summary>
    private void SfDataGrid_OnRecordDeleted(Object sender, RecordDeletedEventArgs e)
    {
        if (e.Items == null)
            return;

        foreach (Object unit in e.Items)
        {
            UnitDeleted?.Invoke(unit, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only the Delete key acts: it runs the view model's equipment removal command with a null
    /// parameter.
    /// </summary>
    private void ListBoxEquipment_OnKeyDown(Object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Delete)
            return;

        viewModel.CommandUnitRemoveSelectedEquipment.Execute(null);
    }

    /// <summary>
    /// Unlike the other handlers, this passes the edited record itself as the sender rather than
    /// SelectedUnit.
    /// </summary>
    private void SfDataGrid_CurrentCellValueChanged(Object sender, CurrentCellValueChangedEventArgs e)
    {
        if (e.Record == null)
            return;

        UnitChanged?.Invoke(e.Record, EventArgs.Empty);
    }
    /// <summary>
    /// Closing the drop-down raises UnitChanged whether or not the selection changed. The casts
    /// throw unless the sender is a ComboBoxAdv whose DataContext is the AdminViewModel.
    /// </summary>
    private void ComboBoxAdv_OnDropDownClosed(Object? sender, EventArgs e)
    {
        var sfComboBox = (ComboBoxAdv)sender!;

        UnitChanged?.Invoke(((AdminViewModel)sfComboBox.DataContext).SelectedUnit, EventArgs.Empty);
    }
    
    private void SfDataGrid_OnAutoGeneratingColumn(Object sender, AutoGeneratingColumnArgs e)
    {
        // These properties get no grid column at all, and the return skips the header switch.
        string[] exclude = { "Id", "CommandcenterId", "CategoryDisplay", "CommanderLevel" };
        if (exclude.Contains(e.Column.MappingName))
        {
            e.Cancel = true;
            return;
        }

        switch (e.Column.MappingName)
        {
            // The cast relies on the grid generating a GridComboBoxColumn for this property; any
            // other column type throws InvalidCastException.
            case "Category":
                e.Column.HeaderText = Loc.G_UNIT_CATEGORY;
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateUnitCategory"];
                break;
            case "CategoryOverride":
                e.Column.HeaderText = Loc.G_UNIT_CATEGORYOVERRIDE;
                break;
            case "Callsign":
                e.Column.HeaderText = Loc.G_UNIT_CALLSIGN;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case "CallsignShort":
                e.Column.HeaderText = Loc.G_UNIT_CALLSIGNSHORT;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case "CallsignVerbal":
                e.Column.HeaderText = Loc.G_UNIT_CALLSIGNVERBAL;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case "CallsignGps":
                e.Column.HeaderText = Loc.G_UNIT_CALLSIGNGPS;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case "IsFirstResponder":
                e.Column.HeaderText = Loc.G_UNIT_ISFIRSTRESPONDER;
                e.Column.AllowGrouping = false;
                break;
            case "IsPrimaryUnit":
                e.Column.HeaderText = Loc.G_UNIT_ISPRIMARYUNIT;
                e.Column.AllowGrouping = false;
                break;
            case "ExternalAvailablePercent":
                e.Column.HeaderText = Loc.G_UNIT_EXTERNALAVAILABLEPERCENT;
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
            case "HasGps":
                e.Column.HeaderText = Loc.G_UNIT_HASGPS;
                e.Column.AllowGrouping = false;
                break;
            // Case labels must match property names exactly, so this label matches only a property
            // spelled the same way. Any other spelling falls through the switch and keeps its
            // default header.
            case "StartWithSatus6":
                e.Column.HeaderText = Loc.G_UNIT_STARTWITHSTATUS6;
                e.Column.AllowGrouping = false;
                break;
            case "DispatchOption":
                e.Column.HeaderText = Loc.G_UNIT_DISPATCHOPTIONS;
                e.Column.AllowGrouping = false;
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateUnitDispatchOption"];
                break;
            case "DoctorOption":
                e.Column.HeaderText = Loc.G_UNIT_DOCTOROPTION;
                e.Column.AllowGrouping = false;
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateUnitDoctorOption"];
                break;
            case "DutyOptions":
                e.Column.HeaderText = Loc.G_UNIT_DUTYOPTIONS;
                e.Column.AllowGrouping = false;
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateUnitDutyOptions"];
                break;
            case "DispatchGroups":
                e.Column.HeaderText = "Zugehörig zu Einheiten";
                e.Column.AllowGrouping = false;
                e.Column.AllowFiltering = false;
                break;
        }
    }
    /// <summary>
    /// The Day column gets a day-of-week template, and the four hour and minute columns get headers
    /// for the start and end of duty.
    /// </summary>
    private void SfDataGridDutyperiods_OnAutoGeneratingColumn(Object sender, AutoGeneratingColumnArgs e)
    {
        string[] exclude = { "Id" };
        if (exclude.Contains(e.Column.MappingName))
        {
            e.Cancel = true;
            return;
        }

        switch (e.Column.MappingName)
        {
            case "Day":
                e.Column.HeaderText = "Wochentag";
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateDayOfWeek"];
                break;
            case "HourStart":
                e.Column.HeaderText = "Dienstbeginn: Stunde";
                break;
            case "MinuteStart":
                e.Column.HeaderText = "Dienstbeginn: Minute";
                break;
            case "HourEnd":
                e.Column.HeaderText = "Dienstende: Stunde";
                break;
            case "MinuteEnd":
                e.Column.HeaderText = "Dienstende: Minute";
                break;
        }
    }

    /// <summary>
    /// Nothing happens without a selection or for keys other than Delete. Otherwise the selected
    /// duty period is removed from SelectedUnit's list and the unit is reported as changed; a null
    /// SelectedUnit throws NullReferenceException.
    /// </summary>
    private void SfDataGridDutyperiods_OnKeyDown(Object sender, KeyEventArgs e)
    {
        var sfGrid = (SfDataGrid)sender;
        if (sfGrid?.SelectedItem == null)
            return;

        if (e.Key != Key.Delete)
            return;

        viewModel.SelectedUnit!.Dutyperiods.Remove((UnitDutyperiod)sfGrid.SelectedItem);
        UnitChanged?.Invoke(viewModel.SelectedUnit!, EventArgs.Empty);
    }

    /// <summary>
    /// Reports SelectedUnit as changed as soon as a new row starts, before the row's values are
    /// entered.
    /// </summary>
    private void SfDataGrid_OnAddNewRowInitiating(Object sender, AddNewRowInitiatingEventArgs e)
    {
        UnitChanged?.Invoke(viewModel.SelectedUnit!, EventArgs.Empty);
    }

    /// <summary>
    /// Any drop-down choice in a cell reports SelectedUnit as changed, not the edited record.
    /// </summary>
    private void DataGrid_OnCurrentCellDropDownSelectionChanged(Object sender, CurrentCellDropDownSelectionChangedEventArgs e)
    {
        UnitChanged?.Invoke(viewModel.SelectedUnit!, EventArgs.Empty);
    }
}
