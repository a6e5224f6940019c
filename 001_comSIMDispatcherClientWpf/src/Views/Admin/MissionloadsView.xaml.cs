/*
 * Code-behind for the mission loads admin page. When the grid starts a new row holding a
 * Missionload, it hands that object to the view model's SelectionChanged method.
 */
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class MissionloadsView
{
    private readonly AdminViewModel viewModel;

    public MissionloadsView(AdminViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    private void SfDataGrid_OnAddNewRowInitiating(object sender, Syncfusion.UI.Xaml.Grid.AddNewRowInitiatingEventArgs e)
    {
        if (e.NewObject is Missionload newLoad)
            viewModel.SelectionChanged(newLoad);
    }
}
