/*
 * Code-behind that uses the admin view model as data context and, when an address is picked in the
 * location search, copies that address's Id to the clipboard.
 */
using System.Windows;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;
/// <summary>
/// Interaktionslogik für AreaView.xaml
/// </summary>
public partial class AreaView
{
    public AreaView(AdminViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }

    private void MccLocationSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var model = (Address)e.SelectedItem;
        // A cleared selection gives null, and then the clipboard is left as it is.
        if (model != null)
        {
            Clipboard.SetText(model.Id.ToString());
        }
    }
}
