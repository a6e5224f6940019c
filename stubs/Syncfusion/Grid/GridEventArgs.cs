// Stand-in for the event arguments of Syncfusion's SfDataGrid and SfMultiColumnDropDownControl
// (Syncfusion WPF controls are not available here), with the members the client reads or sets.
using System.ComponentModel;
using System.Windows;

namespace Syncfusion.UI.Xaml.Grid;

public class AutoGeneratingColumnArgs(GridColumn column) : CancelEventArgs
{
    public GridColumn Column { get; set; } = column;
}

public class GridItemsSourceChangedEventArgs : EventArgs
{
}

public class QueryRowHeightEventArgs(int rowIndex) : EventArgs
{
    public int RowIndex { get; } = rowIndex;
    public double Height { get; set; } = double.NaN;
    public bool Handled { get; set; }
}

public class GridCellDoubleTappedEventArgs(object record) : EventArgs
{
    public object Record { get; } = record;
}

public class RecordDeletedEventArgs(List<object> items) : EventArgs
{
    public IList<object> Items { get; } = items;
}

public class CurrentCellValueChangedEventArgs(object record) : EventArgs
{
    public object Record { get; } = record;
}

public class AddNewRowInitiatingEventArgs(object newObject) : EventArgs
{
    public object NewObject { get; set; } = newObject;
}

public class CurrentCellDropDownSelectionChangedEventArgs : EventArgs
{
}

// The DataContext of the RecordContextMenu while it is open on a row.
public class GridRecordContextMenuInfo(object record)
{
    public object Record { get; } = record;
}

// The argument of SfMultiColumnDropDownControl.SelectionChanged (not WPF's class of that name).
public class SelectionChangedEventArgs(object selectedItem) : RoutedEventArgs
{
    public object SelectedItem { get; } = selectedItem;
}
