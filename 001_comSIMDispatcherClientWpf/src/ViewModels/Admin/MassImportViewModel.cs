using System.Collections.ObjectModel;
using com.SIMDispatcher.Shared.Models;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Admin;

/// <summary>
/// Mass import window of the admin area: it gets the command centre and its addresses from
/// AdminViewModel.
/// </summary>
public class MassImportViewModel : BaseViewModel
{
    [Reactive] public int CommandcenterId { get; set; }
    [Reactive] public ObservableCollection<Address> Addresses { get; set; } = [];

    public void SetCommandcenterId(int commandcenterId, ObservableCollection<Address> addresses)
    {
        CommandcenterId = commandcenterId;
        Addresses = addresses;
    }
}
