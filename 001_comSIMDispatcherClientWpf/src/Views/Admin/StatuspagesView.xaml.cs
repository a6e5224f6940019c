/*
 * Code-behind for the admin status page editor. It binds the admin view model, adds a unit lookup
 * column to the sub grid, and tailors the columns that both grids generate automatically. Key
 * columns are hidden, and known columns get localized headers and limits on sorting, filtering and
 * grouping. The sub grid groups its rows by Group as soon as that column is generated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class StatuspagesView
{
    public StatuspagesView(AdminViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();

        // UnitId holds only an id, so this combo box column lists the view model's Units and
        // stores the chosen entry's Id in UnitId.
        SubGrid.Columns.Add(new GridComboBoxColumn
            {
                HeaderText = "Ressource",
                SelectedValuePath = "Id",
                ItemsSource = viewModel.Units,
                MappingName = "UnitId"
            });
    }
    private void MainGrid_OnAutoGeneratingColumn(Object sender, AutoGeneratingColumnArgs e)
    {
        // Setting Cancel drops these columns from the grid, and the return skips the header switch
        // for them.
        string[] exclude = { "Id", "CommandcenterId" };
        if (exclude.Contains(e.Column.MappingName))
        {
            e.Cancel = true;
            return;
        }

        switch (e.Column.MappingName)
        {
            case "Name":
                e.Column.HeaderText = Loc.CL_ADM_STATUSPAGES_NAME;
                e.Column.AllowSorting = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                break;
            case "Description":
                e.Column.HeaderText = Loc.CL_ADM_STATUSPAGES_DESC;
                e.Column.AllowSorting = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                break;
            case "DisplayOption":
                e.Column.HeaderText = Loc.CL_ADM_STATUSPAGES_DISPLAY;
                e.Column.AllowSorting = false;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                // The member type makes the grid treat the value as the enum. The cast assumes the
                // generated column is a GridComboBoxColumn; any other column type throws
                // InvalidCastException.
                e.Column.ColumnMemberType = typeof(StatuspageDisplayOption);
                ((GridComboBoxColumn)e.Column).ItemTemplate = (DataTemplate)Resources["DataTemplateStatuspageDisplayOption"];
                break;
            case "SortNumber":
                e.Column.HeaderText = Loc.CL_ADM_STATUSPAGES_SORT;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = false;
                break;
        }
    }
    /// <summary>
    /// Only the Group column is adjusted here; all other generated columns keep their default
    /// headers and settings.
    /// </summary>
    private void SubGrid_OnAutoGeneratingColumn(Object sender, AutoGeneratingColumnArgs e)
    {
        string[] exclude = { "Id" };
        if (exclude.Contains(e.Column.MappingName))
        {
            e.Cancel = true;
            return;
        }

        switch (e.Column.MappingName)
        {
            case "Group":
                e.Column.HeaderText = Loc.CL_ADM_STATUSPAGES_GROUP;
                e.Column.AllowFiltering = false;
                e.Column.AllowGrouping = true;
                ((SfDataGrid)sender).GroupColumnDescriptions.Add(new GroupColumnDescription { ColumnName = e.Column.MappingName });
                break;
        }
    }
}
