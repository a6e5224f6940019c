/*
 * Window that takes a MassImportViewModel, exposes it through the read-only ViewModel property and
 * sets it as data context before the XAML is loaded.
 */
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using System.Windows;

namespace com.SIMDispatcher.Client.Wpf.Windows.Admin;
/// <summary>
/// Interaktionslogik für MassImportWindow.xaml
/// </summary>
public partial class MassImportWindow : Window
{
    public MassImportViewModel ViewModel { get; }
    public MassImportWindow(MassImportViewModel viewModel)
    {
        DataContext = ViewModel = viewModel;
        InitializeComponent();
    }
}
