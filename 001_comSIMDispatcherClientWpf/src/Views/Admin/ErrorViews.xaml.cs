/*
 * Code-behind for an admin page that sets the shared AdminViewModel as its data context before
 * InitializeComponent loads the XAML bindings.
 */
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class ErrorViews : Page
{
    private readonly AdminViewModel viewModel;

    public ErrorViews(AdminViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }
}
