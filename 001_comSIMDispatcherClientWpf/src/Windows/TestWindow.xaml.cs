using com.SIMDispatcher.Client.Wpf.ViewModels;

namespace com.SIMDispatcher.Client.Wpf.Windows;

/// <summary>
/// Interaction logic for TestWindow.xaml
/// </summary>
public partial class TestWindow
{
    /// <summary>
    /// The view model is assigned before InitializeComponent so bindings resolve against it from
    /// the start.
    /// </summary>
    public TestWindow(TestViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
