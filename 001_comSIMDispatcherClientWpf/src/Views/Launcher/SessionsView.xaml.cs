/*
 * Code-behind that binds the sessions view model and runs its refresh command whenever the view is
 * loaded into the visual tree, so the list is fetched each time it is shown.
 */
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

namespace com.SIMDispatcher.Client.Wpf.Views.Launcher;
/// <summary>
/// Interaktionslogik für SessionsView.xaml
/// </summary>
public partial class SessionsView
{
    public SessionsView(SessionsViewModel viewModel)
    {
        DataContext = viewModel;
        Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);
        InitializeComponent();
    }
}
