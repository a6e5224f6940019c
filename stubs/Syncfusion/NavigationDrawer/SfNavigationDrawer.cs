// Stand-in for Syncfusion's SfNavigationDrawer and NavigationItem (Syncfusion WPF controls are not
// available here): a WPF ListBox of NavigationItem (ListBoxItem) entries; choosing an entry raises
// ItemClicked with that entry.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.NavigationDrawer;

public class SfNavigationDrawer : ListBox
{
    public event EventHandler<NavigationItemClickedEventArgs> ItemClicked;

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        foreach (var item in e.AddedItems.OfType<NavigationItem>())
            ItemClicked?.Invoke(this, new NavigationItemClickedEventArgs(item));
    }
}

public class NavigationItem : ListBoxItem
{
}

public class NavigationItemEventArgs(NavigationItem item) : EventArgs
{
    public NavigationItem Item { get; } = item;
}

public class NavigationItemClickedEventArgs(NavigationItem item) : NavigationItemEventArgs(item)
{
}
