/*
 * Drives the session overview of the dispatcher client. It copies live values from realmService
 * into reactive properties, turns UI commands into server calls through realmService.Bridge and
 * logonService.Bridge, and manages the session's child windows. Refresh initializes the realm
 * once. TakeASeat then claims a workplace, starts syncing, creates and places the child windows
 * and sets IsSeated, which allows changes to access and mission load to be posted. Every child
 * window shares Window_Closing, so closing one asks to leave the session and, on yes,
 * CloseAllWindowsAsync closes the rest, removes the workplace and leaves the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.Windows.Global;
using com.SIMDispatcher.Client.Wpf.Windows.Sim;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;

using Microsoft.Extensions.DependencyInjection;

using Ookii.Dialogs.Wpf;

using ReactiveUI;
using ReactiveUI.Fody.Helpers;

using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class OverviewViewModel : BaseViewModel, IDisposable
{
    /// <summary>
    /// Stamped into every saved layout and compared, in TakeASeat, with the Version of the first
    /// stored layout. Raising this constant makes the next seating clear all saved layouts and the
    /// data grid options.
    /// </summary>
    private const int RequiredWindowLayoutVersion = 1;
    private readonly EnumCollection enumCollection;
    private readonly LogonService logonService;
    private readonly RealmService realmService;
    /// <summary>
    /// Time of the last accepted ActionButton call; null until the first one, so the first call is
    /// never blocked.
    /// </summary>
    private DateTime? lastAction;

    [Reactive] public string TestGenerateMissionId { get; set; }
    public ObservableCollection<ActionButton> ActionButtons { get; init; } = [];
    public ICommand ActionButtonCommand { get; set; }
    public ICommand ChangeGamespeedCommand { get; set; }
    [Reactive] public Commandcenter Commandcenter { get; private set; }
    public ObservableCollection<string> DispatchMessages => realmService.DispatchMessages;
    [Reactive] public int Gamespeed { get; set; }
    [Reactive] public DateTime? Gametime { get; set; }
    [Reactive] public Session Session { get; set; }
    public ObservableCollection<Textbubble> IntercomMessages => realmService.IntercomMessages;
    [Reactive] public string IntercomMessageText { get; set; }
    public ICommand IntercomSendMessageCommand { get; set; }
    [Reactive] public string IntercomWritings { get; set; }
    [Reactive] public bool IsSeated { get; set; }
    public ICommand KickUserCommand { get; set; }
    public ICommand DndCommand { get; set; }
    public ICommand HotkeyCommand { get; set; }
    public ICommand TestClearSessionCommand { get; set; }
    public ICommand TestGenerateMissionCommand { get; set; }
    public ICommand OpenCommunityPageCommand { get; set; }
    public ICommand DebugCommand { get; set; }
    [Reactive] public int ReduceMissionload { get; set; }
    public ICommand SaveLayoutCommand { get; set; }
    [Reactive] public SessionAccess SessionAccess { get; set; }
    public List<SessionAccess> SessionAccesses => enumCollection.SessionAccesses;
    public ICommand TakeASeatCommand { get; set; }
    [Reactive] public string Title { get; set; }
    public User User => logonService.User;
    public ObservableCollection<Workplace> Workplaces => realmService.Workplaces;
    public OverviewWindow OverviewWindow { get; set; }

    /// <summary>
    /// Both services are shared with the rest of the session; Dispose unsubscribes from
    /// realmService's events and then disposes realmService itself.
    /// </summary>
    public OverviewViewModel(LogonService logonService, RealmService realmService)
    {
        enumCollection = new EnumCollection();
        this.logonService = logonService;
        this.realmService = realmService;
        // WhenAnyValue also emits the current value when it subscribes, so these two handlers run
        // at construction; their IsSeated check keeps those values from being posted.
        this.WhenAnyValue(x => x.SessionAccess).Subscribe(ChangeSessionAccess);
        this.WhenAnyValue(x => x.ReduceMissionload).Subscribe(ChangeMissionload);
        // These subscriptions copy realmService values into this view model's properties. Once
        // seated, a SessionAccess or ReduceMissionload value copied here also reaches the two
        // handlers above and is posted back.
        this.WhenAnyValue(x => x.realmService.Session).Subscribe(x => Session = x);
        this.WhenAnyValue(x => x.realmService.Gametime).Subscribe(x => Gametime = x);
        this.WhenAnyValue(x => x.realmService.Gamespeed).Subscribe(x => Gamespeed = x);
        this.WhenAnyValue(x => x.realmService.Commandcenter).Subscribe(x => Commandcenter = x);
        this.WhenAnyValue(x => x.realmService.Session.Access).Subscribe(x => SessionAccess = x);
        this.WhenAnyValue(x => x.realmService.ReduceMissionload).Subscribe(x => ReduceMissionload = x);
        realmService.IntercomWritings.CollectionChanged += IntercomWritings_CollectionChanged;
        realmService.ShowOperationRequested += RealmService_ShowOperationRequested;
        realmService.AddToSuggestionRequested += RealmService_AddToSuggestionRequested;
        realmService.SessionClosed += RealmService_SessionClosed;
        realmService.WorkplaceDndHotkey += RealmService_WorkplaceDndHotkey;
        // Every command shares CanExecute from the base view model.
        RefreshCommand = new DelegateCommand(Refresh, CanExecute);
        TakeASeatCommand = new DelegateCommand(TakeASeat, CanExecute);
        ChangeGamespeedCommand = new DelegateCommand(ChangeGamespeed, CanExecute);
        SaveLayoutCommand = new DelegateCommand(Layout, CanExecute);
        IntercomSendMessageCommand = new DelegateCommand(IntercomSendMessage, CanExecute);
        KickUserCommand = new DelegateCommand(KickUser, CanExecute);
        ActionButtonCommand = new DelegateCommand(ActionButton, CanExecute);
        DndCommand = new DelegateCommand(Dnd, CanExecute);
        OpenCommunityPageCommand = new DelegateCommand(OpenCommunityPage, CanExecute);
        HotkeyCommand = new DelegateCommand(realmService.HotkeyHandler, CanExecute);
        TestClearSessionCommand = new DelegateCommand(TestClearSession, CanExecute);
        TestGenerateMissionCommand = new DelegateCommand(TestGenerateMission, CanExecute);
        DebugCommand = new DelegateCommand<object>(OpenDebugWindow, CanExecute);
        Title = "SIM Dispatcher";
        // IsFirstRun lets Refresh run realmService.InitializeAsync only once.
        IsFirstRun = true;
    }

    public void Dispose()
    {
        realmService.ShowOperationRequested -= RealmService_ShowOperationRequested;
        realmService.AddToSuggestionRequested -= RealmService_AddToSuggestionRequested;
        realmService.SessionClosed -= RealmService_SessionClosed;
        realmService.IntercomWritings.CollectionChanged -= IntercomWritings_CollectionChanged;
        realmService.WorkplaceDndHotkey -= RealmService_WorkplaceDndHotkey;
        // realmService is disposed last, after this view model has detached from all of its
        // events.
        realmService?.Dispose();
    }

    private void OpenDebugWindow(object obj)
    {
        // The debug window comes from the session scope and joins the windows list. Closing it
        // also triggers the leave-session prompt, and CloseAllWindowsAsync closes it with the
        // others.
        DebugWindow window = realmService.Scope.ServiceProvider.GetService<DebugWindow>();
        if (window is null)
            return;
        windows.Add(window);
        window.Closing += Window_Closing;
        window.Show();
    }
    /// <summary>
    /// Child windows of the current session. CloseAllWindowsAsync empties the list after closing
    /// them.
    /// </summary>
    private readonly List<Window> windows = [];
    /// <summary>
    /// Raised when the session ends without the overview window being the one that closed, and also
    /// when Refresh fails. Sender is this view model, null or the child window being closed.
    /// </summary>
    public event WindowsClosedEventHandler WindowsClosed;
    public delegate void WindowsClosedEventHandler(object sender, EventArgs e);
    public async void Window_Closing(object sender, CancelEventArgs e)
    {
        try
        {
            // The dialog blocks and Cancel is set before the first await, so answering no reliably
            // keeps the window open even though the handler is async void.
            if (!Dialog.ShowYesNo("Sitzung wird verlassen", "Möchtest Du diese Sitzung wirklich verlassen?"))
            {
                e.Cancel = true;
                return;
            }
            // Passing sender keeps the window that is already closing from being closed a second
            // time.
            await CloseAllWindowsAsync(sender);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            logonService.HandleException(exception);
        }
    }


    #region TEST-Funktionen

    private async void TestGenerateMission(object obj)
    {
        try
        {
            // Convert.ToInt32 turns a null id into 0. Text that is not a number throws
            // FormatException, which reaches HandleException.
            await realmService.Bridge.TestMissionAsync(Convert.ToInt32(TestGenerateMissionId));
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }
    private async void TestClearSession(object obj)
    {
        try
        {
            await realmService.Bridge.TestClearPostAsync();
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }
    #endregion TEST-Funktionen

    private void RealmService_WorkplaceDndHotkey(object sender, EventArgs e)
    {
        // The hotkey event from realmService toggles the workplace status in the same way as the
        // button.
        Dnd(null);
    }

    private void OpenCommunityPage(object obj)
    {
        try
        {
            // Without a topic id there is no page to open, so the command does nothing.
            if (Commandcenter.DiscourseTopicId == null)
                return;

            string url = $"https://forums.example/t/{Commandcenter.DiscourseTopicId}";

            // UseShellExecute is needed so the URL opens in the default browser rather than being
            // run as an executable.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private async void Dnd(object obj)
    {
        try
        {
            // Toggles between the two status values. If the current status is 2, it posts 1;
            // otherwise it posts 2, so two calls in a row return to the starting status.
            _ = await realmService.Bridge.WorkplacePostAsync(realmService.MyWorkplace.Status == 2 ? 1 : 2);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private async Task CloseAllWindowsAsync(object sender = null)
    {
        try
        {
            // Each window is detached from Window_Closing before Close, so closing it does not
            // show the leave prompt again or start this method again.
            foreach (Window window in windows.Where(window => !window.Equals(sender)))
            {
                window.Closing -= Window_Closing;
                window.Close();
            }
            // The list is cleared only after the loop, so the Where query is not enumerated while
            // the list changes.
            windows.Clear();
            // The workplace is removed before the session is left. If either call throws,
            // WindowsClosed is not raised.
            await realmService.Bridge.WorkplaceDeleteAsync();
            await logonService.Bridge.SessionLeavePostAsync();
            // A null sender (session closed by realmService) or a child window raises
            // WindowsClosed; when the sender is the overview window, the event is not raised.
            if (sender?.GetType() != typeof(OverviewWindow))
                WindowsClosed?.Invoke(sender, EventArgs.Empty);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            logonService.HandleException(exception);
        }
    }

    /// <summary>
    /// Throttles the command to one accepted call per 60 seconds. For example, a call made 30
    /// seconds after the last accepted one returns without doing anything. The time is saved before
    /// the argument is cast, so a call with any argument starts a new 60-second block.
    /// </summary>
    private void ActionButton(object obj)
    {
        // Prüfen, ob seit letztem Mal mehr als 1 Minute vergangen ist
        if (lastAction is not null && (DateTime.Now - lastAction.Value).TotalSeconds < 60)
            return;

        try
        {
            // Zeit speichern
            lastAction = DateTime.Now;
            ActionButton actionButton = (ActionButton)obj;
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private async void ChangeGamespeed(object obj)
    {
        try
        {
            // The command parameter is converted to an int game speed. Here, and in the two
            // handlers below, the ClientError returned by HandleException is also shown as a
            // toast.
            await realmService.Bridge.GamePostAsync(Convert.ToInt32(obj));
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError clientError = logonService.HandleException(ex);
            Toast.Show(clientError.Message, "Fehler", true);
        }
    }

    private async void ChangeMissionload(int missionload)
    {
        // Posts only after TakeASeat has set IsSeated. This also skips the values assigned during
        // seating, since they are set before IsSeated becomes true.
        if (!IsSeated)
            return;
        try
        {
            // The named argument sends only the mission-load reduction; in the same way, the next
            // handler sends only the access value.
            await realmService.Bridge.GamePostAsync(reduceMissionload: missionload);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError clientError = logonService.HandleException(ex);
            Toast.Show(clientError.Message, "Fehler", true);
        }
    }

    private async void ChangeSessionAccess(SessionAccess sessionAccess)
    {
        if (!IsSeated)
            return;
        try
        {
            await realmService.Bridge.GamePostAsync(access: sessionAccess);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError clientError = logonService.HandleException(ex);
            Toast.Show(clientError.Message, "Fehler", true);
        }
    }

    private void CreateWindow<T>()
    {
        // Resolves T from the session's service scope; anything that is not a Window is silently
        // skipped. The window is registered but not shown; TakeASeat shows it after the layout has
        // been applied.
        if (realmService.Scope.ServiceProvider.GetService<T>() is not Window window)
            return;
        windows.Add(window);
        window.Closing += Window_Closing;
    }

    private async void IntercomSendMessage(object obj)
    {
        // The input text is cleared only after the send has finished. This method has no error
        // handling of its own.
        await realmService.SessionHubIntercomMessageSendAsync(IntercomMessageText);
        IntercomMessageText = "";
    }

    private void IntercomWritings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // With no one typing, the indicator is set to null rather than to an empty text.
        if (realmService.IntercomWritings.Count == 0)
        {
            IntercomWritings = null;
            return;
        }

        // Builds a sentence from the names of the users who are typing. For example, with A and B
        // it gives "A, B schreiben", and with only A it gives "A schreibt". The separator depends
        // on the text built so far, so it is added only after a non-blank name.
        IntercomWritings = "";
        foreach (IntercomWriting item in realmService.IntercomWritings)
        {
            if (!string.IsNullOrWhiteSpace(IntercomWritings))
                IntercomWritings += ", ";
            IntercomWritings += item.WorkplaceUsername;
        }
        IntercomWritings += realmService.IntercomWritings.Count > 1 ? " schreiben" : " schreibt";
    }

    private async void KickUser(object obj)
    {
        try
        {
            // The command parameter must be a Workplace; any other type throws
            // InvalidCastException, which goes to HandleException.
            Workplace workplace = (Workplace)obj;
            TaskDialogButton yesAndReport = new("Ja und Benutzer melden");
            TaskDialogButton yes = new(ButtonType.Yes);
            TaskDialogButton result = Dialog.Show(workplace.Username + " aus der Sitzung entfernen", "Soll der Benutzer aus der Sitzung ausgeschlossen werden?", yesAndReport, yes, new TaskDialogButton(ButtonType.No));
            // The No button, or closing the dialog, leaves the user in the session.
            if (!result.Equals(yes) && !result.Equals(yesAndReport))
                return;
            // The kick happens for both yes options; only the option with a report goes on to the
            // report window.
            await realmService.Bridge.WorkplaceKickDeleteAsync(workplace.Number);
            if (!result.Equals(yesAndReport))
                return;

            // Meldefenster öffnen
            ReportUserWindow reportUserWindow = ServiceProviderFactory.ServiceProvider.GetService<ReportUserWindow>();
            // The report window comes from the application-wide provider, not from the session
            // scope, and is not added to windows, so closing the session does not close it.
            reportUserWindow?.SetOptions(workplace.UserId, workplace.Username);
            reportUserWindow?.Show();
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void LoadLayout(int workplaceNumber)
    {
        try
        {
            // Child windows are made visible only when the overview window is visible.
            bool isVisibleOverviewWindow = OverviewWindow.Visibility == Visibility.Visible;
            // Set window position
            foreach (Window window in windows)
            {
                // A layout entry matches by the window's type name and workplace number. The first
                // match is used, and windows without a match keep their current position.
                UserSettingsWindowLayout windowLayout = logonService.UserSettings?.WindowLayouts?.FirstOrDefault(x =>
                    x.Window.Equals(window.GetType().Name) && x.WorkplaceNumber == workplaceNumber);
                if (windowLayout is null)
                    continue;
                // The state is set first; a maximized window keeps its size, but its restore
                // position (Top and Left) is still set.
                window.WindowState = (WindowState)windowLayout.State;
                if (window.WindowState != WindowState.Maximized)
                {
                    window.Height = windowLayout.Height;
                    window.Width = windowLayout.Width;
                }
                window.Top = windowLayout.Top;
                window.Left = windowLayout.Left;
                if (isVisibleOverviewWindow)
                    window.Visibility = Visibility.Visible;
            }

            // The overview window is placed last. If it has no saved entry, the method returns
            // after the child windows have already been placed.
            UserSettingsWindowLayout windowLayoutOverviewWindow = logonService.UserSettings?.WindowLayouts?.FirstOrDefault(x =>
                x.Window.Equals(OverviewWindow.GetType().Name) && x.WorkplaceNumber == workplaceNumber);
            if (windowLayoutOverviewWindow is null)
                return;
            OverviewWindow.WindowState = (WindowState)windowLayoutOverviewWindow.State;
            if (OverviewWindow.WindowState != WindowState.Maximized)
            {
                OverviewWindow.Height = windowLayoutOverviewWindow.Height;
                OverviewWindow.Width = windowLayoutOverviewWindow.Width;
            }
            OverviewWindow.Top = windowLayoutOverviewWindow.Top;
            OverviewWindow.Left = windowLayoutOverviewWindow.Left;
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError clientError = logonService.HandleException(ex);
            Toast.Show(clientError.Message, "Fehler", true);
        }
    }

    /// <summary>
    /// This handler and ShowOperationRequested below both bring the operation window to the front;
    /// the event arguments are not used.
    /// </summary>
    private void RealmService_AddToSuggestionRequested(object sender, RealmService.AddToSuggestionRequestedEventArgs e)
    {
        Window window = windows.FirstOrDefault(x => x is OperationWindow);
        window?.Activate();
        window?.Focus();
    }

    private async void RealmService_SessionClosed(object sender, EventArgs e)
    {
        // A session closed by realmService passes a null sender, so CloseAllWindowsAsync raises
        // WindowsClosed.
        await CloseAllWindowsAsync();
    }

    private void RealmService_ShowOperationRequested(object sender, RealmService.ShowOperationRequestedEventArgs e)
    {
        Window window = windows.FirstOrDefault(x => x is OperationWindow);
        window?.Activate();
        window?.Focus();
    }

    private async void Refresh(object obj)
    {
        // The IsProcessing guard stops overlapping runs. The return after IsFirstRun still runs
        // the finally block, so IsProcessing is reset.
        if (IsProcessing)
            return;
        try
        {
            IsProcessing = true;
            if (!IsFirstRun)
                return;
            // The session is marked active before initialization; if it fails, the catch blocks
            // set the flag back to false and raise WindowsClosed so the caller can close the
            // overview.
            LocalSettings.AddOrUpdate("SettingsKeyActiveSession", true);
            await realmService.InitializeAsync();
            Title = realmService.Commandcenter.GetFullName();
            IsFirstRun = false;
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
            LocalSettings.AddOrUpdate("SettingsKeyActiveSession", false);
            WindowsClosed?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            ClientError clientError2 = logonService.HandleException(ex);
            Toast.Show(clientError2.Message, "Fehler", true);
            LocalSettings.AddOrUpdate("SettingsKeyActiveSession", false);
            WindowsClosed?.Invoke(this, EventArgs.Empty);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    private async void Layout(object obj)
    {
        try
        {
            // The command parameter is the layout number as a string. A null string becomes 0, and
            // a parameter that is not a string throws InvalidCastException.
            int workplaceNumber = Convert.ToInt32((string)obj);
            TaskDialogButton buttonLoad = new("Anordnung Laden");
            TaskDialogButton buttonSave = new("Anordnung Speichern");
            TaskDialogButton buttonCancel = new(ButtonType.Cancel);
            TaskDialogButton resultButton = Dialog.Show($"Fensteranordnung Layout {workplaceNumber}", "Soll die aktuelle Fensteranordnung als Layout gespeichert oder das Layout geladen werden?", buttonLoad, buttonSave, buttonCancel);
            // The button instances are compared by reference. If the dialog is closed without a
            // choice, neither the save branch nor the load branch runs.
            if (resultButton == buttonCancel)
                return;

            // Speichern
            if (resultButton == buttonSave)
            {
                // Saving replaces the layout: all existing entries for this number are removed,
                // then one entry per child window and one for the overview window are added.
                logonService.UserSettings.WindowLayouts ??= [];
                // The matches are copied into an array first, because removing from WindowLayouts
                // while enumerating it would fail.
                UserSettingsWindowLayout[] windowLayoutsToRemove = [.. logonService.UserSettings.WindowLayouts.Where(x => x.WorkplaceNumber == workplaceNumber)];
                foreach (UserSettingsWindowLayout windowLayoutToRemove in windowLayoutsToRemove)
                    _ = logonService.UserSettings.WindowLayouts.Remove(windowLayoutToRemove);
                foreach (Window window in windows)
                {
                    logonService.UserSettings.WindowLayouts.Add(new UserSettingsWindowLayout
                    {
                        Height = window.Height,
                        Left = window.Left,
                        Top = window.Top,
                        State = (int)window.WindowState,
                        Version = RequiredWindowLayoutVersion,
                        Width = window.Width,
                        Window = window.GetType().Name,
                        WorkplaceNumber = workplaceNumber
                    });
                }

                // The dispatch list window also saves its data grid options, which are stored
                // separately from the window positions.
                Window window2 = windows.FirstOrDefault(x => x.GetType() == typeof(DispolistWindow));
                (window2 as DispolistWindow)?.SaveDataGridOptions();

                logonService.UserSettings.WindowLayouts.Add(new UserSettingsWindowLayout
                {
                    Height = OverviewWindow.Height,
                    Left = OverviewWindow.Left,
                    Top = OverviewWindow.Top,
                    State = (int)OverviewWindow.WindowState,
                    Version = RequiredWindowLayoutVersion,
                    Width = OverviewWindow.Width,
                    Window = OverviewWindow.GetType().Name,
                    WorkplaceNumber = workplaceNumber
                });
                // Entries are only kept in memory until this call saves the user settings.
                await logonService.SaveUserSettingsAsync();
                Toast.Show($"Die Fensteranordnung wurde erfolgreich als Layout {workplaceNumber} gespeichert.", "Information", false);
            }

            if (resultButton == buttonLoad)
                LoadLayout(workplaceNumber);
        }
        catch (ClientError clientError)
        {
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError clientError2 = logonService.HandleException(ex);
            Toast.Show(clientError2.Message, "Fehler", true);
        }
    }

    private async void TakeASeat(object obj)
    {
        if (IsProcessing)
            return;
        try
        {
            IsProcessing = true;
            // Status 1 is posted to claim the workplace. After that, the sync and real-time sync
            // calls must finish before their values are copied and the windows are built.
            _ = await realmService.Bridge.WorkplacePostAsync(1);
            await realmService.SyncAsync();
            await realmService.StartRealmtimeSyncAsync();
            // These values are copied while IsSeated is still false, so the access and
            // mission-load handlers do not post them back.
            Gamespeed = realmService.Gamespeed;
            Gametime = realmService.Gametime;
            SessionAccess = realmService.Session.Access;
            ReduceMissionload = realmService.ReduceMissionload;

            CreateWindow<OperationWindow>();
            CreateWindow<NotificationsWindow>();
            CreateWindow<DispolistWindow>();
            CreateWindow<PhoneWindow>();
            CreateWindow<StatusWindow>();
            CreateWindow<RadioWindow>();
            // The map window is created only when the user has not switched it off in the
            // settings.
            if (!logonService.UserSettings.DisableWindowGis)
                CreateWindow<MapWindow>();

            if (logonService.UserSettings?.WindowLayouts?.Count > 0)
            {
                // Only the first stored layout's Version is checked. For example, an entry with
                // version 0 clears all layouts and the data grid options and saves the settings
                // before the layout dialog is shown.
                if (logonService.UserSettings.WindowLayouts.First().Version < RequiredWindowLayoutVersion)
                {
                    _ = Dialog.Show("Layouts wurden zurückgesetzt", "Deine gespeicherten Layouts mussten aufgrund einer neueren Version bzw. Anpassungen an der Oberfläche zurückgesetzt werden.");
                    logonService.UserSettings.DispolistDataGridOptions = "";
                    logonService.UserSettings.WindowLayouts.Clear();
                    await logonService.SaveUserSettingsAsync();
                }

                // This is checked again because the version reset above may have emptied the list,
                // and then no layout dialog is shown.
                if (logonService.UserSettings?.WindowLayouts?.Count > 0)
                {
                    TaskDialogButton buttonLayoutStandard = new("Standard");
                    TaskDialogButton buttonLayout1 = new("Layout 1");
                    TaskDialogButton buttonLayout2 = new("Layout 2");
                    TaskDialogButton buttonLayout3 = new("Layout 3");
                    // Only the slots 1 to 3 that have saved entries are offered. Standard is
                    // always offered; it matches no LoadLayout call, so the windows keep their
                    // default positions.
                    List<TaskDialogButton> layouts = [];
                    if (logonService.UserSettings?.WindowLayouts?.Count(x => x.WorkplaceNumber == 1) > 0)
                        layouts.Add(buttonLayout1);
                    if (logonService.UserSettings?.WindowLayouts?.Count(x => x.WorkplaceNumber == 2) > 0)
                        layouts.Add(buttonLayout2);
                    if (logonService.UserSettings?.WindowLayouts?.Count(x => x.WorkplaceNumber == 3) > 0)
                        layouts.Add(buttonLayout3);
                    layouts.Add(buttonLayoutStandard);
                    TaskDialogButton resultButton = Dialog.Show("Layout auswählen", "Welches Layout soll für die Sitzung geladen werden?", [.. layouts]);

                    if (resultButton.Equals(buttonLayout1))
                        LoadLayout(1);
                    if (resultButton.Equals(buttonLayout2))
                        LoadLayout(2);
                    if (resultButton.Equals(buttonLayout3))
                        LoadLayout(3);
                }
            }

            // Windows are shown only after the layout is applied. LoadLayout may have made some of
            // them visible already.
            foreach (Window window in windows)
                window.Show();

            // IsSeated becomes true only after every window is shown; from then on, changes to
            // access and mission load are posted.
            IsSeated = true;
            // The two action buttons are added only for the command center with Id 1.
            if (realmService.Commandcenter.Id == 1)
            {
                ActionButtons.Add(new ActionButton { Id = 1, Text = "Voralarm BF LZ" });
                ActionButtons.Add(new ActionButton { Id = 2, Text = "Voralarm BF RZ" });
            }
        }
        catch (ClientError clientError)
        {
            // A ClientError leaves the windows and the workplace as they are; only other
            // exceptions lead to CloseAllWindowsAsync, which leaves the session.
            Toast.Show(clientError.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            ClientError clientError2 = logonService.HandleException(exception);
            Toast.Show(clientError2.Message, "Fehler", true);
            await CloseAllWindowsAsync();
        }
        finally
        {
            IsProcessing = false;
        }
    }
}
