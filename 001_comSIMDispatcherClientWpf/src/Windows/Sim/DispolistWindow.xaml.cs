/*
 * Hosts the operations grid of the dispatch list and keeps its layout in the logged-on user's
 * settings, excluding sorting, filtering, grouping, summaries and stacked headers. A five-second
 * timer queues a filter refresh on the UI thread whenever Gamespeed is non-zero. Loaded restores
 * the saved layout and SaveDataGridOptions writes it back. Double-clicking a row opens that
 * operation through RealmService, and closing disposes the timer and view model.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Syncfusion.UI.Xaml.Grid;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Interaction logic for DispolistWindow.xaml
/// </summary>
public partial class DispolistWindow
{
    private readonly LogonService logonService;
    private readonly RealmService realmService;
    private readonly System.Threading.Timer tmRefresh;
    private readonly DispolistViewModel viewModel;

    public DispolistWindow(DispolistViewModel viewModel, LogonService logonService, RealmService realmService)
    {
        DataContext = this.viewModel = viewModel;
        this.logonService = logonService;
        this.realmService = realmService;
        Loaded += DispolistWindow_Loaded;
        Closed += DispolistWindow_Closed;
        // Fires at once (due time zero) and then every five seconds on a thread-pool thread until
        // it is disposed in Closed.
        tmRefresh = new System.Threading.Timer(TmRefresh_DoWork, null, TimeSpan.Zero, TimeSpan.FromSeconds(5));

        InitializeComponent();
    }

    /// <summary>
    /// Serializes the grid into memory and stores the text in UserSettings. The stream is rewound
    /// to zero first because Serialize leaves the position at its end. ClientError is swallowed
    /// silently, and any other exception goes to LogonService.HandleException.
    /// </summary>
    public void SaveDataGridOptions()
    {
        try
        {
            using var stream = new MemoryStream();
            using var reader = new StreamReader(stream);
            var options = new SerializationOptions
            {
                SerializeStackedHeaders = false,
                SerializeGroupSummaries = false,
                SerializeSorting = false,
                SerializeCaptionSummary = false,
                SerializeDetailsViewDefinition = false,
                SerializeTableSummaries = false,
                SerializeUnBoundRows = false,
                SerializeFiltering = false,
                SerializeGrouping = false
            };
            DgMain.Serialize(stream, options);
            stream.Position = 0;
            logonService.UserSettings.DispolistDataGridOptions = reader.ReadToEnd();
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void DgMain_OnItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        // Hands the new collection view to the view model and sorts it by Id, highest first.
        viewModel.OperationsView = ((SfDataGrid)sender).View;
        viewModel.OperationsView?.SortDescriptions.Add(new SortDescription("Id", ListSortDirection.Descending));
    }

    private void DispolistWindow_Closed(object? sender, EventArgs e)
    {
        // Disposing the timer stops further refresh callbacks once the window is gone.
        tmRefresh.Dispose();
        viewModel.Dispose();
    }

    private void DispolistWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // With no saved layout the grid keeps its XAML defaults.
        if (string.IsNullOrWhiteSpace(logonService.UserSettings.DispolistDataGridOptions)) return;

        try
        {
            using var stream = new MemoryStream();
            using var writer = new StreamWriter(stream);
            writer.Write(logonService.UserSettings.DispolistDataGridOptions);
            // Flush pushes the buffered text into the stream before it is rewound for Deserialize.
            writer.Flush();
            stream.Position = 0;
            var options = new DeserializationOptions
            {
                DeserializeStackedHeaders = false,
                DeserializeGroupSummaries = false,
                DeserializeSorting = false,
                DeserializeCaptionSummary = false,
                DeserializeDetailsViewDefinition = false,
                DeserializeTableSummaries = false,
                DeserializeUnBoundRows = false,
                DeserializeFiltering = false,
                DeserializeGrouping = false
            };
            DgMain.Deserialize(stream, options);
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void SfDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var grid = (SfDataGrid)sender;
        if (grid.SelectedItem is null) return;

        // The grid's items are Operation objects, so the selection is cast directly.
        realmService.ShowOperation((Operation)grid.SelectedItem);
    }

    private void TmRefresh_DoWork(object? state)
    {
        // When Gamespeed is zero no refresh is queued.
        if (realmService.Gamespeed == 0) return;

        // The timer runs off the UI thread, so the refresh is queued on the dispatcher. The null
        // checks cover a grid that is not yet built or has no view.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => DgMain?.View?.RefreshFilter(false)));
    }
}
