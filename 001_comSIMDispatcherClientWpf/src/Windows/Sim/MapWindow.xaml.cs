/*
 * Binds the map to the injected view model and sets up the map library's tile loading: a
 * User-Agent header on its shared HttpClient and a file cache under local application data for
 * downloaded tiles. Closing the window disposes the view model.
 */
using System.IO;
using System.Runtime.Caching;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using MapControl;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Interaction logic for MapWindow.xaml
/// </summary>
public partial class MapWindow
{
    private readonly MapViewModel viewModel;

    public MapWindow(MapViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        Closed += MapWindow_Closed;

        ImageLoader.HttpClient.DefaultRequestHeaders.Add("User-Agent", "XAML Map Control");
        TileImageLoader.Cache = new FileCache(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARVAZA",
                "SIM Dispatcher", "Cache"), false, TimeSpan.Zero);

        InitializeComponent();
    }

    private void MapWindow_Closed(object? sender, EventArgs e)
    {
        viewModel.Dispose();
    }
}
