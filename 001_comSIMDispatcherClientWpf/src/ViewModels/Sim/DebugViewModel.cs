/*
 * Loads a debug snapshot of the game from the realm service's bridge when LoadCommand runs and
 * publishes it through the reactive Debug property. A failed load shows an error toast, and
 * exceptions other than ClientError are first turned into one by the logon service.
 */
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Windows.Input;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class DebugViewModel : BaseViewModel
{
    private readonly LogonService logonService;
    private readonly RealmService realmService;
    [Reactive] public GameDebug Debug { get; set; } = null!;

    public ICommand LoadCommand { get; init; } = null!;

    public DebugViewModel(LogonService logonService, RealmService realmService)
    {
        this.logonService = logonService;
        this.realmService = realmService;

        LoadCommand = new DelegateCommand<Object?>(ExecuteLoad, CanExecute);
    }

    /// <summary>
    /// This runs as async void, so nothing awaits it and every exception has to be caught here. A
    /// null Bridge throws NullReferenceException, which lands in the general catch.
    /// </summary>
    private async void ExecuteLoad(Object? obj)
    {
        try
        {
            Debug = await realmService.Bridge!.GameDebugGetAsync();
        }
        catch(ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError eh = logonService.HandleException(ex);
            Toast.Show(eh.Message, "Fehler", true);
        }
    }
}
