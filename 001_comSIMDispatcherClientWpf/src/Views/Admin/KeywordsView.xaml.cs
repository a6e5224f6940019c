/*
 * Code-behind for the keywords admin page, bound to the shared AdminViewModel. Pressing Delete in
 * the required equipment list runs the view model's command that removes the selected equipment.
 */
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class KeywordsView : Page
{
    private readonly AdminViewModel viewModel;

    public KeywordsView(AdminViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    private void ListBoxRequiredEquipment_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == System.Windows.Input.Key.Delete)
        {
            viewModel.CommandKeywordRemoveSelectedEquipment.Execute(null);
        }
    }
}
