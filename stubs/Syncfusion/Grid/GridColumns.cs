// Stand-in for Syncfusion's SfDataGrid columns and helper types (Syncfusion WPF controls are not
// available here): a GridColumn describes a column and turns itself into a WPF DataGridColumn;
// plus the collections, the row sizer and the (de)serialization options the client uses.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.UI.Xaml.Grid;

// A text column (a check box column for bool members).
public class GridColumn
{
    public string MappingName { get; set; }
    public string HeaderText { get; set; }
    public bool AllowSorting { get; set; } = true;
    // Kept for the callers; the stand-in grid has no filter row.
    public bool AllowFiltering { get; set; } = true;
    // Kept for the callers; grouping is set by SfDataGrid.GroupColumnDescriptions.
    public bool AllowGrouping { get; set; } = true;
    public bool AllowEditing { get; set; } = true;
    public Type ColumnMemberType { get; set; }

    internal DataGridColumn WpfColumn { get; private set; }

    internal DataGridColumn CreateWpfColumn()
    {
        var column = CreateColumn();
        column.Header = HeaderText ?? MappingName;
        column.SortMemberPath = MappingName;
        column.CanUserSort = AllowSorting;
        column.IsReadOnly = !AllowEditing;
        return WpfColumn = column;
    }

    internal virtual DataGridColumn CreateColumn() =>
        ColumnMemberType == typeof(bool) || ColumnMemberType == typeof(bool?)
            ? new DataGridCheckBoxColumn { Binding = CreateBinding() }
            : new DataGridTextColumn { Binding = CreateBinding() };

    internal Binding CreateBinding() =>
        new(MappingName) { Mode = AllowEditing ? BindingMode.TwoWay : BindingMode.OneWay };
}

// A drop-down column: with SelectedValuePath it stores that member of the chosen item, without it
// the chosen item itself. Enum members get the enum's values when ItemsSource is not set.
public class GridComboBoxColumn : GridColumn
{
    public IEnumerable ItemsSource { get; set; }
    public string SelectedValuePath { get; set; }
    public DataTemplate ItemTemplate { get; set; }

    internal override DataGridColumn CreateColumn()
    {
        var type = ColumnMemberType == null ? null : Nullable.GetUnderlyingType(ColumnMemberType) ?? ColumnMemberType;
        var column = new DataGridComboBoxColumn
        {
            ItemsSource = ItemsSource ?? (type is { IsEnum: true } ? Enum.GetValues(type) : null),
            SelectedValuePath = SelectedValuePath
        };
        if (string.IsNullOrEmpty(SelectedValuePath))
            column.SelectedItemBinding = CreateBinding();
        else
            column.SelectedValueBinding = CreateBinding();
        if (ItemTemplate != null)
        {
            column.ElementStyle = WithItemTemplate(column.ElementStyle);
            column.EditingElementStyle = WithItemTemplate(column.EditingElementStyle);
        }
        return column;
    }

    private Style WithItemTemplate(Style basedOn)
    {
        var style = new Style(typeof(ComboBox), basedOn);
        style.Setters.Add(new Setter(ItemsControl.ItemTemplateProperty, ItemTemplate));
        return style;
    }
}

// A text column showing numbers with NumberDecimalDigits decimals.
public class GridNumericColumn : GridColumn
{
    public int NumberDecimalDigits { get; set; } = 2;

    internal override DataGridColumn CreateColumn()
    {
        var binding = CreateBinding();
        binding.StringFormat = "F" + NumberDecimalDigits;
        return new DataGridTextColumn { Binding = binding };
    }
}

public class Columns : ObservableCollection<GridColumn>
{
}

public class GroupColumnDescription
{
    public string ColumnName { get; set; }
}

public class GroupColumnDescriptions : ObservableCollection<GroupColumnDescription>
{
}

public class GridRowSizingOptions
{
}

public class GridColumnSizer
{
    // The stand-in's rows already size to their content, so no height is measured here: false
    // tells the caller to keep the row's own height.
    public bool GetAutoRowHeight(int rowIndex, GridRowSizingOptions options, out double rowHeight)
    {
        rowHeight = double.NaN;
        return false;
    }

    public bool GetAutoRowHeight(int rowIndex, GridRowSizingOptions options, out double rowHeight, bool flag) =>
        GetAutoRowHeight(rowIndex, options, out rowHeight);
}

// The flags name parts of a grid layout the stand-in never stores (it keeps only column order and
// widths), so they are not read.
public class SerializationOptions
{
    public bool SerializeStackedHeaders { get; set; } = true;
    public bool SerializeGroupSummaries { get; set; } = true;
    public bool SerializeSorting { get; set; } = true;
    public bool SerializeCaptionSummary { get; set; } = true;
    public bool SerializeDetailsViewDefinition { get; set; } = true;
    public bool SerializeTableSummaries { get; set; } = true;
    public bool SerializeUnBoundRows { get; set; } = true;
    public bool SerializeFiltering { get; set; } = true;
    public bool SerializeGrouping { get; set; } = true;
}

public class DeserializationOptions
{
    public bool DeserializeStackedHeaders { get; set; } = true;
    public bool DeserializeGroupSummaries { get; set; } = true;
    public bool DeserializeSorting { get; set; } = true;
    public bool DeserializeCaptionSummary { get; set; } = true;
    public bool DeserializeDetailsViewDefinition { get; set; } = true;
    public bool DeserializeTableSummaries { get; set; } = true;
    public bool DeserializeUnBoundRows { get; set; } = true;
    public bool DeserializeFiltering { get; set; } = true;
    public bool DeserializeGrouping { get; set; } = true;
}
