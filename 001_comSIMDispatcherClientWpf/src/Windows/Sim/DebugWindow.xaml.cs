/*
 * The injected DebugViewModel is set as DataContext before InitializeComponent so bindings resolve
 * on first load.
 */
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Interaction logic for DebugWindow.xaml
/// </summary>
public partial class DebugWindow
{
    public DebugWindow(DebugViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
