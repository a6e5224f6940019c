/*
 * Drives the launcher window by holding the child views, exposing the window's commands and
 * mirroring the logon service's user and friend state into bindable properties and collections.
 * Startup work runs through Refresh in a fixed order: a server health check, then the version and
 * EULA check, then, on the first run only, an automatic login from the stored Windows credential.
 * A successful login raises the logon service's LoggedIn event, whose handler reloads friends and
 * friend requests and may activate a trial. Friend and request changes pushed by the service are
 * applied on the UI dispatcher. CheckVersionAsync stores update details in a field that
 * InstallUpdate later reads.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Views.Launcher;
using com.SIMDispatcher.Client.Wpf.Windows.Backend;
using com.SIMDispatcher.Client.Wpf.Windows.Launcher;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Options;
using com.SIMDispatcher.Shared.Services;
using DeviceId;
using Meziantou.Framework.Win32;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

/// <summary>
/// View model for the launcher; every dependency arrives through the constructor from the
/// dependency injection container.
/// </summary>
public class LauncherViewModel : BaseViewModel
{
    /// <summary>
    /// Shared by every handler and command; it supplies the current user, the server bridge used
    /// for all friend calls, and the central exception handler.
    /// </summary>
    private readonly LogonService logonService;

    /// <summary>
    /// Read once in the constructor from the logon options, then passed to
    /// GetUpdateVersionInformationAsync on each version check.
    /// </summary>
    private readonly string updateVersionInformationUri;

    /// <summary>
    /// Keeps the rename window to at most one appearance per view-model lifetime, even when
    /// LoggedIn fires again for the same user.
    /// </summary>
    private bool shownUserRenameWindow;

    /// <summary>
    /// Holds a value only after CheckVersionAsync has found a newer version, and is reset to null
    /// otherwise, so InstallUpdate does nothing unless an update was actually detected.
    /// </summary>
    private UpdateVersionInformation updateVersionInformation;

    [Reactive]
    public User User { get; set; }

    [Reactive]
    public bool UpdateAvailable { get; set; }

    [Reactive]
    public bool ShowAccountPopup { get; set; }

    [Reactive]
    public bool ShowFriendAddPopup { get; set; }

    [Reactive]
    public bool ShowFriendsPopup { get; set; }

    /// <summary>
    /// Derived in the LoggedIn handler from whether the logon service currently has a user.
    /// </summary>
    [Reactive]
    public bool IsLoggedIn { get; set; }

    /// <summary>
    /// Changed only on the UI thread, either in the LoggedIn handler (run via the dispatcher) or in
    /// the dispatcher callbacks of the request events.
    /// </summary>
    public ObservableCollection<Friendrequest> Friendrequests { get; init; } = [];

    /// <summary>
    /// Refilled from the server on each login and updated incrementally by the friend events.
    /// </summary>
    public ObservableCollection<Friend> Friends { get; init; } = [];

    public LauncherViewModel(
        LogonService logonService, 
        SessionsView sessionsView,
        CommandcentersView commandcentersView, 
        SettingsView settingsView, 
        LoginView loginView,
        IOptions<LogonOptions> logonOptions
    ){
        this.logonService = logonService;
        // Options are read once, so a changed update URI takes effect only for a new view-model
        // instance.
        updateVersionInformationUri = logonOptions.Value.UpdateVersionInformationUri;
        SessionsView = sessionsView;
        SettingsView = settingsView;
        CommandcentersView = commandcentersView;
        LoginView = loginView;
        // Logon events can arrive off the UI thread (token refresh timer), so the handler runs
        // through the dispatcher. LoggedOut shares the LoggedIn handler on purpose: the handler
        // reads logonService.User and, when it is null, clears friends and requests and closes the
        // friends popup.
        logonService.LoggedIn += (sender, e) => Application.Current.Dispatcher.BeginInvoke(() => LogonService_LoggedIn(sender, e));
        logonService.LoggedOut += (sender, e) => Application.Current.Dispatcher.BeginInvoke(() => LogonService_LoggedIn(sender, e));
        // Unlike the other subscriptions this one is not marshalled to the dispatcher; it only
        // sets a flag from the event's disconnected state.
        logonService.ConnectionStateChanged += (_, args) => ConnectionLost = args.IsDisconnected;
        logonService.ReceivedFriendrequest += LogonService_ReceivedFriendrequest;
        logonService.ReceivedFriendrequestDelete += LogonService_ReceivedFriendrequestDelete;
        logonService.ReceivedFriend += LogonService_ReceivedFriend;
        logonService.ReceivedFriendDelete += LogonService_ReceivedFriendDelete;
        // Every command shares the same CanExecute predicate.
        RefreshCommand = new DelegateCommand(Refresh, CanExecute);
        BackendRequestedCommand = new DelegateCommand<object>(BackendRequested, CanExecute);
        OpenUriCommand = new DelegateCommand(OpenUri, CanExecute);
        InstallUpdateCommand = new DelegateCommand(InstallUpdate, CanExecute);
        RefreshCommand = new DelegateCommand(Refresh, CanExecute);
        OpenUriCommand = new DelegateCommand(OpenUri, CanExecute);
        ToggleAccountCommand = new DelegateCommand(ToggleAccount, CanExecute);
        ToggleFriendsCommand = new DelegateCommand(ToggleFriends, CanExecute);
        SendFriendrequestCommand = new DelegateCommand(SendFriendrequest, CanExecute);
        RemoveFriendCommand = new DelegateCommand(RemoveFriend, CanExecute);
        AddFriendCommand = new DelegateCommand(AddFriend, CanExecute);
        ToggleThemeCommand = new DelegateCommand(ToggleTheme, CanExecute);
        ToggleLanguageCommand = new DelegateCommand(ToggleLanguage, CanExecute);
        // Resets the active-session flag in local settings each time the launcher view model is
        // created.
        LocalSettings.AddOrUpdate("SettingsKeyActiveSession", false);
        // The server address is compared case-insensitively, so "LOCALHOST" also triggers the
        // development notice.
        if (logonService.ServerAdress.Equals("localhost", StringComparison.InvariantCultureIgnoreCase))
        {
            Toast.Show("Client using local/development environment variables.", "Information", false);
        }

        // Makes the first Refresh call attempt an automatic login with the stored credential.
        IsFirstRun = true;
    }

    public CommandcentersView CommandcentersView { get; init; }

    public SettingsView SettingsView { get; init; }

    public SessionsView SessionsView { get; init; }

    public LoginView LoginView { get; init; }

    public ICommand ToggleAccountCommand { get; init; }

    public ICommand ToggleFriendsCommand { get; init; }

    public ICommand ToggleLanguageCommand { get; init; }

    public ICommand ToggleThemeCommand { get; init; }

    public ICommand AddFriendCommand { get; init; }

    public ICommand RemoveFriendCommand { get; init; }

    public ICommand SendFriendrequestCommand { get; init; }

    public ICommand BackendRequestedCommand { get; init; }

    public ICommand InstallUpdateCommand { get; init; }

    public ICommand OpenUriCommand { get; init; }

    /// <summary>
    /// Declared async void because it runs as an event callback, so every failure must be caught
    /// here; a ClientError becomes an error toast and anything else goes to the logon service's
    /// handler.
    /// </summary>
    private async void LogonService_LoggedIn(object sender, EventArgs e)
    {
        try
        {
            User = logonService.User;
            IsLoggedIn = !(User is null);
            // Only a logged-in user flagged as needing a new username gets the rename window, and
            // only once.
            if (User is not null && User.MustChangeUsername && !shownUserRenameWindow)
            {
                UserRenameWindow userRenameWindow = ServiceProviderFactory.ServiceProvider.GetService<UserRenameWindow>();
                userRenameWindow?.Show();
                shownUserRenameWindow = true;
            }

            // The null-user path is the logout case: both lists are emptied and the friends popup
            // is closed.
            if (User is null)
            {
                Friends.Clear();
                Friendrequests.Clear();
                ShowFriendsPopup = false;
                return;
            }

            // Closes the login popup now that a user is present.
            ShowAccountPopup = false;
            // Both lists are cleared before refilling, so a repeated LoggedIn event replaces the
            // entries instead of duplicating them.
            Friends.Clear();
            foreach (Friend friend in await logonService.Bridge.FriendGetAsync())
            {
                Friends.Add(friend);
            }

            Friendrequests.Clear();
            foreach (Friendrequest friendrequest in await logonService.Bridge.FriendrequestGetAsync())
            {
                Friendrequests.Add(friendrequest);
            }

            // The noun switches on the count: one open request uses the singular form, three use
            // the plural.
            if (Friendrequests.Count > 0)
            {
                Toast.Show($"{Friendrequests.Count} nicht beantwortete {((Friendrequests.Count == 1) ? "Freundschaftsanfrage" : "Freundschaftsanfragen")}.", "Information", false);
            }

            // Users with the full version, or whose trial ends now or later, need no trial
            // handling; a trial that ended yesterday continues to the activation below.
            if (User.Fullversion || User.TrialUntil >= DateTime.Now)
            {
                return;
            }

            // A null or blank id, returned when device identification fails, skips the trial
            // request and falls through to the token refresh.
            string machineGuid = GetMachineGuid();
            // When the server refuses the trial for this machine, the user is told it has expired
            // and the token is left alone.
            if (!string.IsNullOrWhiteSpace(machineGuid) && !(await logonService.Bridge.AccountTrialPostAsync(machineGuid)))
            {
                Toast.Show("Die Testversion für dein Konto ist abgelaufen.", "Information", false);
                return;
            }

            // Reached after an accepted trial request or when no machine id was available; it sets
            // the logon service's flag to force a token refresh.
            logonService.ForceRefreshToken = true;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex2)
        {
            logonService.HandleException(ex2);
        }
    }

    /// <summary>
    /// Opens the backend window only for a logged-in user whose special role is Developer; everyone
    /// else gets no reaction.
    /// </summary>
    private void BackendRequested(object obj)
    {

        if (logonService.User == null || logonService.User.SpecialRole != UserSpecialRole.Developer)
        {
            return;
        }
        BackendWindow backendWindow = ServiceProviderFactory.ServiceProvider.GetService<BackendWindow>();
        backendWindow?.Show();
    }

    /// <summary>
    /// Any exception from the hello call counts as unreachable: it logs a warning, shows a blocking
    /// dialog, requests application shutdown and returns false, so Refresh stops.
    /// </summary>
    private async Task<bool> CheckServerHealthAsync()
    {
        try
        {
            await logonService.Bridge.HelloGetAsync();
            return true;
        }
        catch
        {
            Log.Warning("Connection couldn't established");
            Dialog.Show("Keine Verbindung zu SIM Dispatcher", "Es konnte keine Verbindung zu SIM Dispatcher aufgebaut werden. Überprüfe deine Internetverbindung oder die Verfügbarkeit der Dienste von SIM Dispatcher.", "Serverstatus: <a href=\"https://status.product-host.example/\">status.product-host.example</a>", "https://status.product-host.example/");
            Application.Current.Shutdown();
            return false;
        }
    }

    /// <summary>
    /// ClientError is swallowed silently here, while other exceptions go to the logon service's
    /// handler.
    /// </summary>
    private async Task CheckVersionAsync()
    {
        try
        {
            updateVersionInformation = await GetUpdateVersionInformationAsync(updateVersionInformationUri);
            if (updateVersionInformation == null)
            {
                return;
            }

            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            if (updateVersionInformation.AssemblyVersion?.CompareTo(version) > 0)
            {
                Log.Information(updateVersionInformation.Title + " is available");
                Toast.Show(updateVersionInformation.Title + " ist verfügbar und muss installiert werden.", "Information", false);
                UpdateAvailable = true;
            }
            else
            {
                updateVersionInformation = null;
                UpdateAvailable = false;
                // The EULA check runs only when no update is pending; a stored EULA version below
                // 2 means the current terms have not been accepted.
                int @as = LocalSettings.GetAs<int>("EulaVersion");
                if (@as < 2)
                {
                    EulaWindow eulaWindow = ServiceProviderFactory.ServiceProvider.GetService<EulaWindow>();
                    eulaWindow?.ShowDialog();
                    // The setting is read again after the modal dialog closes; if it is still
                    // below 2, the application shuts down.
                    @as = LocalSettings.GetAs<int>("EulaVersion");
                    if (@as < 2)
                    {
                        Application.Current.Shutdown();
                    }
                }
            }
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
    /// Uses a fresh HttpClient per call; any failure, such as a network error, a non-success status
    /// that makes GetStringAsync throw, or invalid JSON, is logged and turned into null.
    /// </summary>
    private static async Task<UpdateVersionInformation> GetUpdateVersionInformationAsync(string uri)
    {
        try
        {
            using HttpClient httpClient = new HttpClient();
            string s = await httpClient.GetStringAsync(uri);
            return JsonSerializer.Deserialize<UpdateVersionInformation>(s);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Receiving UpdateVersionInformation failed: {Message}", ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Hands installation to the updater executable in the application folder, then shuts down so
    /// that files in the folder can be replaced.
    /// </summary>
    private void InstallUpdate(object obj)
    {
        try
        {
            if (updateVersionInformation == null)
            {
                return;
            }

            string text = AppDomain.CurrentDomain.BaseDirectory;
            // Drops the last character of the base directory, normally its trailing separator, so
            // "C:\App\" becomes "C:\App"; otherwise a backslash would sit right before the closing
            // quote of -pathdestination, where Windows argument parsing reads it as an escaped
            // quote.
            text = text.Remove(text.Length - 1, 1);
            // Double quotes are removed from the download path and title so they cannot end the
            // quoted argument values early.
            string pathDownload = (updateVersionInformation.PathDownload ?? string.Empty).Replace("\"", string.Empty);
            string title = (updateVersionInformation.Title ?? string.Empty).Replace("\"", string.Empty);
            Process process = new Process
            {
                StartInfo = 
                {
                    FileName = Path.Combine(text, "GARVAZA Updater.exe"),
                    Arguments = $"-urldownload \"{pathDownload}\" -title \"{title}\" -pathdestination \"{text}\" -pathstartapp \"{Path.Combine(text, "SIM Dispatcher.exe")}\"",
                    UseShellExecute = true
                }
            };
            // If the updater is missing, the user is told to reinstall and the application keeps
            // running.
            if (!File.Exists(process.StartInfo.FileName))
            {
                Log.Fatal("GARVAZA Updater not found");
                Dialog.Show("Update nicht möglich", "Die Installation von SIM Dispatcher ist nicht vollständig. Bitte führe eine Neuinstallation durch.");
            }
            else
            {
                process.Start();
                Application.Current.Shutdown();
            }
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
    /// The command parameter is a key; "Patchnotes" maps to the patch notes page, which shell
    /// execute opens in the default browser.
    /// </summary>
    private void OpenUri(object obj)
    {
        try
        {
            string text = (string)obj;
            string fileName = "";
            if (text == "Patchnotes")
            {
                fileName = "https://www.product-host.example/patchnotes";
            }

            Process.Start(new ProcessStartInfo
            {
                FileName = fileName,
                UseShellExecute = true
            });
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
    /// Async void command body; it stops at once if the health check failed, since shutdown has
    /// already been requested.
    /// </summary>
    private async void Refresh(object obj)
    {
        try
        {
            if (await CheckServerHealthAsync())
            {
                await CheckVersionAsync();
                // Automatic login is attempted only while IsFirstRun is set.
                if (!IsFirstRun)
                {
                    return;
                }

                // Reads the app's generic credential from the Windows Credential Manager; with no
                // stored entry, the user stays logged out.
                Credential credential = CredentialManager.ReadCredential("SIM Dispatcher");
                if (credential == null)
                {
                    return;
                }

                try
                {
                    await logonService.LoginAsync(credential.UserName, credential.Password);
                }
                catch (ClientError exception)
                {
                    // These codes mean the stored name or password can no longer log in, so the
                    // entry is deleted; any other ClientError keeps it for the next attempt.
                    if (exception.Code is Errorcode.UserNotExisting or Errorcode.CredentialsInvalid or Errorcode.AccountEmailUnverified or Errorcode.FormatInvalidUsername or Errorcode.AccountLocked)
                    {
                        CredentialManager.DeleteCredential("SIM Dispatcher");
                    }
                }
            }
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
    /// Accepts a friend request; only a parameter whose exact runtime type is Friendrequest is
    /// acted on.
    /// </summary>
    private async void AddFriend(object obj)
    {
        try
        {
            if (obj.GetType() == typeof(Friendrequest))
            {
                await logonService.Bridge.FriendrequestAcceptPostAsync(((Friendrequest)obj).Id);
            }
        }
        catch (ClientError closeException)
        {
            Toast.Show(closeException.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Builds a device identifier with the DeviceId library's Windows builder; on failure it tells
    /// the user the trial could not be activated, reports the exception and returns null.
    /// </summary>
    private string GetMachineGuid()
    {
        try
        {
            return new DeviceIdBuilder().OnWindows(delegate
            {
            }).ToString();
        }
        catch (Exception ex)
        {
            Toast.Show("Deshalb konnte die Testversion nicht aktiviert werden.", "Dein PC wurde nicht identifiziert", true);
            logonService.HandleException(ex);
            return null;
        }
    }

    /// <summary>
    /// Each push handler marshals to the dispatcher because the collections are bound to the UI and
    /// must change on its thread.
    /// </summary>
    private void LogonService_ReceivedFriend(object sender, LogonService.ReceivedFriendEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            Friends.Add(e.Friend);
        });
    }

    private void LogonService_ReceivedFriendDelete(object sender, LogonService.ReceivedFriendDeleteEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            // An unknown id yields null from FirstOrDefault, and Remove then leaves the list
            // unchanged.
            Friends.Remove(Friends.FirstOrDefault((x) => x.Id == e.FriendId));
        });
    }

    private void LogonService_ReceivedFriendrequest(object sender, LogonService.ReceivedFriendrequestEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            Friendrequests.Add(e.Friendrequest);
            Toast.Show("Freundschaftsanfrage von " + e.Friendrequest.ByUsername + " erhalten.", "Information", false);
        });
    }

    private void LogonService_ReceivedFriendrequestDelete(object sender, LogonService.ReceivedFriendrequestDeleteEventArgs e)
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            // Same lookup as for friends: a request id that is not in the list changes nothing.
            Friendrequests.Remove(Friendrequests.FirstOrDefault((x) => x.Id == e.FriendrequestId));
        });
    }

    /// <summary>
    /// The parameter's exact runtime type selects the action: a Friendrequest is declined, and a
    /// Friend is deleted on the server.
    /// </summary>
    private async void RemoveFriend(object obj)
    {
        try
        {
            if (obj.GetType() == typeof(Friendrequest))
            {
                await logonService.Bridge.FriendrequestDeclinePostAsync(((Friendrequest)obj).Id);
            }

            if (obj.GetType() == typeof(Friend))
            {
                await logonService.Bridge.FriendDeleteAsync(((Friend)obj).Id);
            }
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// A null parameter only toggles the add-friend popup; a non-null one is cast to string and
    /// sent as the requested username.
    /// </summary>
    private async void SendFriendrequest(object obj)
    {
        if (obj == null)
        {
            ShowFriendAddPopup = !ShowFriendAddPopup;
            return;
        }

        try
        {
            await logonService.Bridge.FriendrequestPostAsync((string)obj);
            Toast.Show("Freundschaftsanfrage wurde gesendet.", "Information", false);
            // The popup closes only on success, so after a ClientError the entered name is still
            // available for correction.
            ShowFriendAddPopup = false;
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// With no user, this only opens the account popup; otherwise it logs out, closes the friends
    /// popup and deletes the stored credential so the next Refresh does not log in again.
    /// </summary>
    private async void ToggleAccount(object obj)
    {
        try
        {
            if (logonService.User == null)
            {
                ShowAccountPopup = true;
                return;
            }

            await logonService.LogoutAsync();
            ShowFriendsPopup = false;
            CredentialManager.DeleteCredential("SIM Dispatcher");
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            // HandleException returns a ClientError here, and its message is shown as an error
            // toast.
            ClientError clientError = logonService.HandleException(ex);
            Toast.Show(clientError.Message, "Fehler", true);
        }
    }

    private void ToggleFriends(object obj)
    {
        ShowFriendsPopup = !ShowFriendsPopup;
    }

    private void ToggleLanguage(object obj)
    {
        try
        {
            string text = LocalSettings.Get("InterfaceLanguage");
            // "System" and "de_DE" both switch to "en_US", and any other stored value switches to
            // "de_DE"; the new language applies after a restart.
            if (text.Equals("System") || text.Equals("de_DE"))
            {
                Toast.Show("Change of language to \"en-US\" will take effect on the next restart of the client.", "Information", false);
                LocalSettings.AddOrUpdate("InterfaceLanguage", "en_US");
            }
            else
            {
                Toast.Show("Änderung der Sprache zu \"de-DE\" bei dem nächsten Neustart des Clients wirksam.", "Information", false);
                LocalSettings.AddOrUpdate("InterfaceLanguage", "de_DE");
            }
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    private void ToggleTheme(object obj)
    {
        try
        {
            // Only the exact value "Light" switches to "Dark"; any other value, including "Dark",
            // switches to "Light".
            if (LocalSettings.Get("Theme").Equals("Light"))
            {
                LocalSettings.AddOrUpdate("Theme", "Dark");
            }
            else
            {
                LocalSettings.AddOrUpdate("Theme", "Light");
            }

            Toast.Show("Änderung des Designs bei dem nächsten Neustart des Clients wirksam.", "Information", false);
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }
}
