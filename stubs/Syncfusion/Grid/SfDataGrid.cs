// Stand-in for Syncfusion's SfDataGrid (Syncfusion WPF controls are not available here): a WPF
// DataGrid whose columns come from GridColumn objects (generated ones too: enum members give a
// GridComboBoxColumn, double members a GridNumericColumn), which shows its items through a view
// of its own (View), keeps a bindable SelectedItems collection in step with its selection, and
// raises the grid events the client handles.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Data;

namespace Syncfusion.UI.Xaml.Grid;

public class SfDataGrid : DataGrid
{
    public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
        nameof(AllowEditing), typeof(bool), typeof(SfDataGrid),
        new PropertyMetadata(false, (d, e) => ((SfDataGrid)d).IsReadOnly = !(bool)e.NewValue));

    public static readonly DependencyProperty AllowDeletingProperty = DependencyProperty.Register(
        nameof(AllowDeleting), typeof(bool), typeof(SfDataGrid),
        new PropertyMetadata(false, (d, e) => ((SfDataGrid)d).CanUserDeleteRows = (bool)e.NewValue));

    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
        nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(SfDataGrid),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => ((SfDataGrid)d).OnSelectedItemsChanged(
                (ObservableCollection<object>)e.OldValue, (ObservableCollection<object>)e.NewValue)));

    private bool syncingColumns;
    private bool syncingSelection;

    public SfDataGrid()
    {
        // Rows are only edited, deleted or added when AllowEditing, AllowDeleting or the inherited
        // CanUserAddRows allow it.
        IsReadOnly = true;
        CanUserDeleteRows = false;
        CanUserAddRows = false;
        SetCurrentValue(SelectedItemsProperty, new ObservableCollection<object>());
        Columns.CollectionChanged += OnGridColumnsChanged;
        base.Columns.CollectionChanged += OnWpfColumnsChanged;
        // Descriptions are often added while columns are generated, so grouping waits until that is done.
        GroupColumnDescriptions.CollectionChanged += (_, _) => Dispatcher.InvokeAsync(ApplyGrouping);

        var header = new FrameworkElementFactory(typeof(TextBlock));
        header.SetBinding(TextBlock.TextProperty, new Binding("Name"));
        header.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
        GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = header } });
    }

    public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;
    public new event EventHandler<AutoGeneratingColumnArgs> AutoGeneratingColumn;
    public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;
    public event EventHandler<GridCellDoubleTappedEventArgs> CellDoubleTapped;
    public event EventHandler<RecordDeletedEventArgs> RecordDeleted;
    public event EventHandler<CurrentCellValueChangedEventArgs> CurrentCellValueChanged;
    public event EventHandler<AddNewRowInitiatingEventArgs> AddNewRowInitiating;
    public event EventHandler<CurrentCellDropDownSelectionChangedEventArgs> CurrentCellDropDownSelectionChanged;

    public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }

    public bool AllowDeleting { get => (bool)GetValue(AllowDeletingProperty); set => SetValue(AllowDeletingProperty, value); }

    public new ObservableCollection<object> SelectedItems
    {
        get => (ObservableCollection<object>)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    public new Columns Columns { get; } = new();
    public GroupColumnDescriptions GroupColumnDescriptions { get; } = new();
    public GridColumnSizer GridColumnSizer { get; } = new();
    public ICollectionViewAdv View { get; private set; }

    // Shown on a row, with a GridRecordContextMenuInfo for that row as its DataContext.
    public ContextMenu RecordContextMenu { get; set; }

    // Stores the columns' order and widths as JSON.
    public void Serialize(Stream stream, SerializationOptions options)
    {
        var layout = base.Columns.Select(c => new ColumnLayout(c.SortMemberPath, c.DisplayIndex, c.ActualWidth)).ToList();
        // The options argument is ignored in this stub, which writes only each column's order and
        // width. Syncfusion's SfDataGrid reads these flags to decide which parts of the layout it
        // writes, such as sorting, grouping and filtering.
        JsonSerializer.Serialize(stream, layout);
    }

    // Restores what Serialize stored; a layout in another format is ignored.
    public void Deserialize(Stream stream, DeserializationOptions options)
    {
        List<ColumnLayout> layout;
        try
        {
            layout = JsonSerializer.Deserialize<List<ColumnLayout>>(stream);
        }
        catch (JsonException)
        {
            return;
        }
        foreach (var entry in layout?.OrderBy(l => l.DisplayIndex) ?? Enumerable.Empty<ColumnLayout>())
        {
            var column = base.Columns.FirstOrDefault(c => c.SortMemberPath == entry.MappingName);
            if (column == null)
                continue;
            column.DisplayIndex = Math.Clamp(entry.DisplayIndex, 0, base.Columns.Count - 1);
            if (entry.Width > 0)
                column.Width = new DataGridLength(entry.Width);
        }
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        if (newValue != null && newValue is not GridCollectionView)
        {
            // The grid shows a view of its own over the new items; setting it comes back here.
            var list = newValue as IList ?? newValue.Cast<object>().ToList();
            SetCurrentValue(ItemsSourceProperty, new GridCollectionView(list));
            return;
        }
        base.OnItemsSourceChanged(oldValue, newValue);
        if (View != newValue)
            View?.Dispose();
        View = (GridCollectionView)newValue;
        ApplyGrouping();
        ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs());
    }

    protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
    {
        base.OnAutoGeneratingColumn(e);
        if (e.Cancel)
            return;
        var type = Nullable.GetUnderlyingType(e.PropertyType) ?? e.PropertyType;
        GridColumn column = type.IsEnum ? new GridComboBoxColumn()
            : type == typeof(double) ? new GridNumericColumn()
            : new GridColumn();
        column.MappingName = e.PropertyName;
        column.HeaderText = e.Column.Header as string ?? e.PropertyName;
        column.ColumnMemberType = e.PropertyType;
        column.AllowEditing = !e.Column.IsReadOnly;

        var args = new AutoGeneratingColumnArgs(column);
        AutoGeneratingColumn?.Invoke(this, args);
        if (args.Cancel || args.Column == null)
        {
            e.Cancel = true;
            return;
        }
        // The DataGrid adds e.Column itself; Columns only records the GridColumn.
        e.Column = args.Column.CreateWpfColumn();
        syncingColumns = true;
        Columns.Add(args.Column);
        syncingColumns = false;
    }

    protected override void OnLoadingRow(DataGridRowEventArgs e)
    {
        base.OnLoadingRow(e);
        if (RecordContextMenu != null)
            e.Row.ContextMenu = RecordContextMenu;
        if (QueryRowHeight == null)
            return;
        // In this stub, the row index counts data rows from 0 and has no header row. In
        // Syncfusion's SfDataGrid, row indexes include the header row, so a handler that offsets
        // or skips the header row gets different rows here.
        var args = new QueryRowHeightEventArgs(e.Row.GetIndex());
        QueryRowHeight(this, args);
        if (args.Handled)
            e.Row.Height = args.Height;
        else
            e.Row.ClearValue(HeightProperty);
    }

    protected override void OnContextMenuOpening(ContextMenuEventArgs e)
    {
        if (RecordContextMenu != null && RowOf(e.OriginalSource) is { } row)
            RecordContextMenu.DataContext = new GridRecordContextMenuInfo(row.Item);
        base.OnContextMenuOpening(e);
    }

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        if (RowOf(e.OriginalSource) is { } row)
            CellDoubleTapped?.Invoke(this, new GridCellDoubleTappedEventArgs(row.Item));
    }

    // The Delete key removes the selected rows (when AllowDeleting); RecordDeleted then names them.
    protected override void OnExecutedDelete(ExecutedRoutedEventArgs e)
    {
        var items = base.SelectedItems.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder).ToList();
        base.OnExecutedDelete(e);
        if (items.Count > 0)
            RecordDeleted?.Invoke(this, new RecordDeletedEventArgs(items));
    }

    protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
    {
        base.OnCellEditEnding(e);
        if (e.Cancel || e.EditAction != DataGridEditAction.Commit)
            return;
        // The cell writes its value after this event, so the change is reported once that is done.
        var record = e.Row.Item;
        Dispatcher.InvokeAsync(() => CurrentCellValueChanged?.Invoke(this, new CurrentCellValueChangedEventArgs(record)));
    }

    protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
    {
        base.OnPreparingCellForEdit(e);
        if (e.EditingElement is ComboBox comboBox)
        {
            comboBox.SelectionChanged -= OnCellComboBoxSelectionChanged;
            comboBox.SelectionChanged += OnCellComboBoxSelectionChanged;
        }
    }

    protected override void OnInitializingNewItem(InitializingNewItemEventArgs e)
    {
        base.OnInitializingNewItem(e);
        AddNewRowInitiating?.Invoke(this, new AddNewRowInitiatingEventArgs(e.NewItem));
    }

    protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (syncingSelection || SelectedItems == null)
            return;
        syncingSelection = true;
        foreach (var item in e.RemovedItems)
            SelectedItems.Remove(item);
        foreach (var item in e.AddedItems)
            if (item != CollectionView.NewItemPlaceholder && !SelectedItems.Contains(item))
                SelectedItems.Add(item);
        syncingSelection = false;
    }

    private void OnCellComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) =>
        CurrentCellDropDownSelectionChanged?.Invoke(this, new CurrentCellDropDownSelectionChangedEventArgs());

    private void OnSelectedItemsChanged(ObservableCollection<object> oldItems, ObservableCollection<object> newItems)
    {
        if (oldItems != null)
            oldItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
        if (newItems != null)
            newItems.CollectionChanged += OnSelectedItemsCollectionChanged;
        SelectFromCollection();
    }

    private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => SelectFromCollection();

    // Selects in the grid what the SelectedItems collection holds.
    private void SelectFromCollection()
    {
        if (syncingSelection)
            return;
        syncingSelection = true;
        var wanted = (SelectedItems ?? []).Where(Items.Contains).ToList();
        if (SelectionMode == DataGridSelectionMode.Single)
        {
            SetCurrentValue(SelectedItemProperty, wanted.FirstOrDefault());
        }
        else
        {
            base.SelectedItems.Clear();
            foreach (var item in wanted)
                base.SelectedItems.Add(item);
        }
        syncingSelection = false;
    }

    // Groups the view by the named columns; the view is left alone when it is grouped so already.
    private void ApplyGrouping()
    {
        var names = GroupColumnDescriptions.Select(g => g.ColumnName).Distinct().ToList();
        var current = View?.GroupDescriptions.OfType<PropertyGroupDescription>().Select(g => g.PropertyName);
        if (current == null || current.SequenceEqual(names))
            return;
        View.GroupDescriptions.Clear();
        foreach (var name in names)
            View.GroupDescriptions.Add(new PropertyGroupDescription(name));
    }

    private void OnGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (syncingColumns)
            return;
        syncingColumns = true;
        if (e.Action == NotifyCollectionChangedAction.Reset)
            base.Columns.Clear();
        foreach (GridColumn column in e.OldItems ?? Array.Empty<GridColumn>())
            if (column.WpfColumn != null)
                base.Columns.Remove(column.WpfColumn);
        foreach (GridColumn column in e.NewItems ?? Array.Empty<GridColumn>())
            base.Columns.Add(column.CreateWpfColumn());
        syncingColumns = false;
    }

    // Keeps Columns in step when the DataGrid drops columns itself (its generated ones, on a new
    // ItemsSource).
    private void OnWpfColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (syncingColumns)
            return;
        syncingColumns = true;
        if (e.Action == NotifyCollectionChangedAction.Reset)
            Columns.Clear();
        foreach (DataGridColumn wpfColumn in e.OldItems ?? Array.Empty<DataGridColumn>())
            if (Columns.FirstOrDefault(c => c.WpfColumn == wpfColumn) is { } column)
                Columns.Remove(column);
        syncingColumns = false;
    }

    private DataGridRow RowOf(object source) =>
        source is DependencyObject element && ContainerFromElement(element) is DataGridRow { Item: var item } row
            && item != CollectionView.NewItemPlaceholder ? row : null;

    private sealed record ColumnLayout(string MappingName, int DisplayIndex, double Width);
}
