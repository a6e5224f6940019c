using System.Collections.ObjectModel;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace GARVAZA.Shared.Models
{
    /// <summary>
    /// A page of items for UI binding. The four paging numbers raise change notifications through
    /// ReactiveUI's [Reactive] attribute, and Items is an observable collection.
    /// </summary>
    public class PList<T> : ReactiveObject
    {
        [Reactive] public int CurrentPage { get; set; }

        [Reactive] public int Pages { get; set; }

        [Reactive] public int ItemsPerPage { get; set; }

        [Reactive] public int TotalItems { get; set; }

        public ObservableCollection<T> Items { get; set; }

        public PList()
        {
            Items = new ObservableCollection<T>();
        }

        /// <summary>
        /// Copies another page into this one in place and keeps the same Items instance, so
        /// existing bindings stay attached. The items are replaced before the paging numbers
        /// change.
        /// </summary>
        public void Update(PList<T> plist)
        {
            Items.Clear();
            foreach (var item in plist.Items)
                Items.Add(item);

            CurrentPage = plist.CurrentPage;
            Pages = plist.Pages;
            ItemsPerPage = plist.ItemsPerPage;
            TotalItems = plist.TotalItems;
        }
    }
}
