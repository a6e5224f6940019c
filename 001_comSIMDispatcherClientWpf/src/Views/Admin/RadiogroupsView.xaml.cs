/*
 * Code-behind for the radio groups admin page that only sets the shared AdminViewModel as its data
 * context before the XAML loads.
 */
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class RadiogroupsView : Page
{
    public RadiogroupsView(AdminViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
