/*
 * Code-behind for the GIS admin page that only binds the shared AdminViewModel as its data context
 * before the XAML loads.
 */
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class GisView : Page
{
    public GisView(AdminViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
