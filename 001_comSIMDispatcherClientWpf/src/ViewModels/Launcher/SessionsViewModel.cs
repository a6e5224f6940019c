/*
 * Keeps the launcher's list of sessions in step with the server and lets the user join or end a
 * session. The list is filled by merging SessionGetAsync results into the Sessions collection. It
 * is also updated from LogonService events, which are marshalled onto the WPF dispatcher before
 * they touch the collection. A login or logout clears the list and fetches it again. Opening a
 * session joins it on the server, then builds a new DI scope whose RealmService carries the
 * session id for the overview window resolved from that scope.
 */
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

public class SessionsViewModel : BaseViewModel
{
    private readonly LogonService logonService;
    /// <summary>
    /// Wraps Sessions so the UI gets a sorted view without reordering the collection itself.
    /// </summary>
    private readonly CollectionViewSource sessionsViewSource = new();
    /// <summary>
    /// UTC time of the last successful fetch, used by Refresh to throttle repeated requests. It is
    /// null before the first fetch and after a login or logout.
    /// </summary>
    private DateTime? lastSessionRefresh = null;

    public ICommand DeleteSessionCommand { get; init; }

    public ICommand OpenSessionCommand { get; init; }

    public ObservableCollection<Session> Sessions { get; init; } = [];

    public ICollectionView SessionsView => sessionsViewSource.View;

    [Reactive]
    public int? UserId { get; set; }

    public SessionsViewModel(LogonService logonService)
    {
        this.logonService = logonService;

        logonService.ReceivedSession += LogonService_ReceivedSession;
        logonService.ReceivedSessionDelete += LogonService_ReceivedSessionDelete;

        logonService.LoggedIn += LogonService_LoggedInOut;
        logonService.LoggedOut += LogonService_LoggedInOut;

        RefreshCommand = new DelegateCommand(Refresh, CanExecute);
        OpenSessionCommand = new DelegateCommand(OpenSession, CanExecute);
        DeleteSessionCommand = new DelegateCommand(DeleteSession, CanExecute);

        sessionsViewSource.Source = Sessions;
        // Sorts by Access first, then by Name among sessions with equal Access.
        sessionsViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Access", System.ComponentModel.ListSortDirection.Ascending));
        sessionsViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));

        // Makes the first Refresh show IsProcessing; later refreshes run without it.
        IsFirstRun = true;
    }

    /// <summary>
    /// Merges by Id: sessions already listed are updated in place, and unknown ones are appended.
    /// Sessions missing from the server reply are left in the list. A ClientError is ignored
    /// silently and other exceptions go to HandleException. In both cases lastSessionRefresh keeps
    /// its old value.
    /// </summary>
    public async Task RefreshSessionsAsync()
    {
        try
        {
            var sessions = await logonService.Bridge.SessionGetAsync();

            foreach (var session in sessions)
            {
                var sessionVm = Sessions.FirstOrDefault(x => x.Id == session.Id);
                if (sessionVm != null)
                {
                    sessionVm.Update(session);
                }
                else
                {
                    Sessions.Add(session);
                }
            }
            lastSessionRefresh = DateTime.UtcNow;
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// The command parameter is the session Id boxed as an object. Nothing happens when it is null
    /// or the user declines the confirmation.
    /// </summary>
    private async void DeleteSession(object? obj)
    {
        if (obj == null)
        {
            return;
        }

        try {
            if (Dialog.ShowYesNo("Sitzung beenden", "Soll die Sitzung wirklich beendet werden? Die Sitzung kann nicht wiederhergestellt werden."))
            {
                await logonService.Bridge.SessionDeleteAsync((int)obj);

                // Local removal happens only after the server delete returns. If no session has
                // that Id, Remove receives null and nothing is removed.
                Sessions.Remove(Sessions.FirstOrDefault(x => x.Id == (int)obj));
            }
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void LogonService_LoggedInOut(object? sender, EventArgs e)
    {
        // LoggedIn and LoggedOut may fire off the UI thread, so the reload is queued on the
        // dispatcher.
        Application.Current.Dispatcher.BeginInvoke(UserLoggedInOut);
    }

    private void LogonService_ReceivedSession(object? sender, LogonService.ReceivedSessionEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            var session = Sessions.FirstOrDefault(x => x.Id == e.Session.Id);
            // Toasts only when the current user created the session and it changes to Ready. For
            // example, a local state other than Ready with an incoming Ready shows the message. An
            // incoming Ready for a session already Ready, or for one not yet listed, shows
            // nothing.
            if (session != null && session.State != SessionState.Ready && logonService.User?.Id == e.Session.CreatedByUserId)
            {
                if (e.Session.State.Equals(SessionState.Ready))
                {
                    Toast.Show(e.Session.GetFullName() + " kann nun beigetreten werden.", "Information", false);
                }
            }

            if (session != null)
            {
                session.Update(e.Session);
            }
            else
            {
                Sessions.Add(e.Session);
            }
        });
    }

    private void LogonService_ReceivedSessionDelete(object? sender, LogonService.ReceivedSessionDeleteEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            // Null from FirstOrDefault makes Remove a no-op when the session is not listed.
            Sessions.Remove(Sessions.FirstOrDefault(x => x.Id == e.SessionId));
        });
    }

    /// <summary>
    /// The parameter is the session Id. IsProcessing blocks a second join while one is still
    /// running, and it is reset in finally even on the early returns.
    /// </summary>
    private async void OpenSession(object? obj)
    {
        if (IsProcessing)
        {
            return;
        }

        try
        {
            IsProcessing = true;

            // Persisted flag read from local settings. While it is true, no second session window
            // is opened.
            if (LocalSettings.GetAs<bool>("SettingsKeyActiveSession"))
            {
                Toast.Show("Es ist bereits eine Sitzung geöffnet. Schließe zuerst die andere.", "Information", false);
                return;
            }
            
            // The join is abandoned only when no user is logged in and ShowNotLoggedIn returns
            // true.
            if (logonService.User == null && Toast.ShowNotLoggedIn())
            {
                return;
            }

            var sessionId = (int)obj!;

            await logonService.Bridge.SessionJoinPostAsync(sessionId);

            // The scope is handed to RealmService together with the session id before the window
            // is resolved. This way the OverviewWindow obtained from this scope works with that
            // session.
            var scope = ServiceProviderFactory.ServiceProvider.CreateScope();
            var realmService = scope.ServiceProvider.GetService<RealmService>()!;
            realmService.SetScope(scope);
            realmService.SetSessionId(sessionId);

            var window = scope.ServiceProvider.GetService<Windows.Sim.OverviewWindow>();
            window?.Show();
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Ignored while another operation is processing, or within 3 seconds of the last successful
    /// fetch. For example, with a fetch at 12:00:00, a click at 12:00:02 is dropped (2 &lt; 3) and
    /// one at 12:00:03 runs.
    /// </summary>
    private async void Refresh(object? obj)
    {
        if (IsProcessing)
        {
            return;
        }
        else if (lastSessionRefresh != null && (DateTime.UtcNow - lastSessionRefresh.Value).TotalSeconds < 3)
        {
            return;
        }
                
        try
        {
            if (IsFirstRun)
            {
                IsProcessing = true;
            }

            await RefreshSessionsAsync();            
            IsFirstRun = false;
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    private async void UserLoggedInOut()
    {
        // Becomes null after logout, because logonService.User is then null.
        UserId = logonService.User?.Id;
        // Drops the previous user's sessions and clears the throttle, so the list is fetched for
        // the new user at once.
        Sessions.Clear();
        lastSessionRefresh = null;
        await RefreshSessionsAsync();
    }
}
