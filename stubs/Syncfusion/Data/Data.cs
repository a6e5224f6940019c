// Stand-in for Syncfusion's data namespaces (Syncfusion WPF controls are not available here):
// ICollectionViewAdv, the view type of SfDataGrid.View, here implemented by a WPF ListCollectionView;
// ISortDirection; the ToList extension of Syncfusion.Data.Extensions; and an empty
// Syncfusion.SfGrid.WPF namespace, which the client only imports.
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace Syncfusion.Data
{
    public interface ICollectionViewAdv : ICollectionView, IDisposable
    {
        void RefreshFilter(bool resetSelection);
    }

    public interface ISortDirection
    {
        ListSortDirection SortDirection { get; set; }
    }

    // The view an SfDataGrid shows: one per grid, so its filter, sorting and grouping do not reach
    // other controls bound to the same collection.
    internal sealed class GridCollectionView : ListCollectionView, ICollectionViewAdv
    {
        public GridCollectionView(IList list) : base(list)
        {
        }

        // WPF refuses a refresh while a row is being added or edited; the refresh is skipped then.
        public override void Refresh()
        {
            if (!IsAddingNew && !IsEditingItem)
                base.Refresh();
        }

        public void RefreshFilter(bool resetSelection) => Refresh();

        public void Dispose() => DetachFromSourceCollection();
    }
}

namespace Syncfusion.Data.Extensions
{
    public static class EnumerableExtensions
    {
        public static List<T> ToList<T>(this IEnumerable source) => source.Cast<T>().ToList();
    }
}

namespace Syncfusion.SfGrid.WPF
{
    internal static class NamespacePlaceholder
    {
    }
}
