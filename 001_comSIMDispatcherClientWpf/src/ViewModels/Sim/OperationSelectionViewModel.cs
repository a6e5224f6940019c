/*
 * Exposes the realm service's shared operations collection for selection and wires the hotkey
 * command to the service's hotkey handler, with no filtering or settings of its own.
 */
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class OperationSelectionViewModel : BaseViewModel
{
    public RealmService RealmService { get; }

    public OperationSelectionViewModel(RealmService realmService)
    {
        RealmService = realmService;
        HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
    }

    public ObservableCollection<Operation> Operations
        => RealmService.Operations;

    public ICommand HotkeyCommand { get; init; }
}
