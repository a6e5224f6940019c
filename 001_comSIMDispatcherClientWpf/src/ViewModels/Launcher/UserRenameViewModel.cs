/*
 * Renames the logged-in account after a yes/no confirmation. It then sets
 * LogonService.ForceRefreshToken and raises Done. IsProcessing stops a second click from starting
 * another rename while one is pending.
 */
using System;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

public class UserRenameViewModel : BaseViewModel
{
    private readonly LogonService logonService;
    
    public UserRenameViewModel(LogonService logonService)
    {
        this.logonService = logonService;
        RenameCommand = new DelegateCommand<object>(Rename, CanExecute);
    }
    

    
    public ICommand RenameCommand { get; set; }
    
    [Reactive] 
    public string Username { get; set; }

    public delegate void DoneEventHandler(object sender, EventArgs e);
    public event DoneEventHandler Done;

    private async void Rename(object obj)
    {
        // A click while a rename is pending returns here, before try, so the running call keeps
        // its flag.
        if (IsProcessing) return;

        try
        {
            IsProcessing = true;
            
            // Blank names and a declined confirmation return inside try, so finally still resets
            // IsProcessing.
            if (string.IsNullOrWhiteSpace(Username)) return;
            if (!Dialog.ShowYesNo("Neuer Benutzername \"" + Username + "\"", "Soll der neue Benutzername wirklich übernommen werden?")) return;

            // Only the username argument is set; every other account field is passed as null.
            await logonService.Bridge.AccountPostAsync(null, null, null, Username, null, null);

            Toast.Show("Dein Konto wurde umbennant. Es kann mehrere Stunden dauern bis die Änderungen überall wirksam werden.", "Information", false);
            // Set only after the server has accepted the rename, and before Done is raised.
            logonService.ForceRefreshToken = true;
            Done?.Invoke(this, EventArgs.Empty);
        }
        catch (ClientError error)
        {
            Toast.Show(error.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            Toast.Show(logonService.HandleException(exception).Message, "Fehler", true);
        }
        finally
        {
            IsProcessing = false;
        }
    }
}
