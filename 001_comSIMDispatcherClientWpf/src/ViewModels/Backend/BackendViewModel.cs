/*
 * Backs an administrative view. Each bound command reads its input properties and calls the shared
 * LogonService.Bridge; realm restarts instead use a RestService aimed at a typed hostname. The
 * handler then shows a German toast or dialog with the outcome and clears the inputs it used. All
 * handlers are async void and report failures the same way: a ClientError's message is shown as it
 * is, and any other exception is first passed through logonService.HandleException. FoundUser,
 * filled by OpenUser, is the target for the password, trial and delete commands. ShowPage picks
 * which of three sections is visible.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI.Fody.Helpers;
using Sentry;
using Syncfusion.Windows.Shared;
using GARVAZA.Shared.Models;
using GARVAZA.Shared.Services;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Backend;

public class BackendViewModel : BaseViewModel
{
    /// <summary>
    /// Supplies Bridge, BearerToken and HandleException to every handler; it is set once in the
    /// constructor.
    /// </summary>
    private readonly LogonService logonService;

    [Reactive]
    public string UserNewPassword { get; set; }

    [Reactive]
    public bool UserSendEmailWithPassword { get; set; }

    [Reactive]
    public string MotdTitle { get; set; }

    [Reactive]
    public string MotdText { get; set; }

    /// <summary>
    /// Leitstelle id used by SetCommandcenterRecommended. It is nullable so the input can be empty,
    /// and null or any value below 1 is rejected before a request.
    /// </summary>
    [Reactive]
    public int? CommandcenterSetRecommendedId { get; set; }

    [Reactive]
    public bool CommandcenterSetRecommended { get; set; }

    [Reactive]
    public string RealmControlHostname { get; set; }

    /// <summary>
    /// Local date and time for a scheduled realm restart. It is converted to UTC before sending and
    /// reset to null only after a successful request.
    /// </summary>
    [Reactive]
    public DateTime? RealmControlRestartOn { get; set; }

    [Reactive]
    public string GenerateGamekeyRemark { get; set; }

    [Reactive]
    public int GenerateGamekeyAmount { get; set; }

    /// <summary>
    /// Raw value that is raised by one before it is cast to GamekeyType in GamekeyGenerate.
    /// </summary>
    [Reactive]
    public int GenerateGamekeyType { get; set; }

    /// <summary>
    /// Key text read by both GamekeyRevoke and GamekeyInfo; only a successful revoke clears it.
    /// </summary>
    [Reactive]
    public string GamekeyRevokeGamekey { get; set; }

    [Reactive]
    public string OpenUserUsername { get; set; }

    [Reactive]
    public string OpenUserEmail { get; set; }

    [Reactive]
    public bool ShowPageRealmControl { get; set; }

    [Reactive]
    public bool ShowPageGamekeys { get; set; }

    [Reactive]
    public bool ShowPageUsers { get; set; }

    public ICommand CommandRealmControlRestart { get; set; }

    public ICommand CommandGamekeyGenerate { get; set; }

    public ICommand CommandGamekeyRevoke { get; set; }

    public ICommand CommandGamekeyInfo { get; set; }

    public ICommand CommandOpenUser { get; set; }

    public ICommand CommandDeleteUser { get; set; }

    public ICommand CommandUserExtendTrial { get; set; }

    public ICommand CommandUserSetNewPassword { get; set; }

    public ICommand CommandSetCommandcenterRecommended { get; set; }

    public ICommand CommandSetMotd { get; set; }

    /// <summary>
    /// Account loaded by OpenUser. The password, trial and delete commands return without a request
    /// while it is null.
    /// </summary>
    [Reactive]
    public User FoundUser { get; set; }

    public BackendViewModel(LogonService logonService)
    {
        this.logonService = logonService;

        // Every command shares the base class CanExecute predicate. The handlers ignore their
        // parameter and read the bound properties instead.
        CommandRealmControlRestart = new DelegateCommand<object>(RealmControlRestart, CanExecute);
        CommandGamekeyGenerate = new DelegateCommand<object>(GamekeyGenerate, CanExecute);
        CommandGamekeyRevoke = new DelegateCommand<object>(GamekeyRevoke, CanExecute);
        CommandGamekeyInfo = new DelegateCommand<object>(GamekeyInfo, CanExecute);
        CommandOpenUser = new DelegateCommand<object>(OpenUser, CanExecute);
        CommandDeleteUser = new DelegateCommand<object>(DeleteUser, CanExecute);
        CommandUserExtendTrial = new DelegateCommand<object>(UserExtendTrial, CanExecute);
        CommandSetCommandcenterRecommended = new DelegateCommand<object>(SetCommandcenterRecommended, CanExecute);
        CommandUserSetNewPassword = new DelegateCommand<object>(UserSetNewPassword, CanExecute);
        CommandSetMotd = new DelegateCommand<object>(SetMotd, CanExecute);
    }

    /// <summary>
    /// Async void, so callers cannot await it. MotdText and MotdTitle change only when the fetch
    /// completes, and a failure leaves both untouched and shows a toast.
    /// </summary>
    public async void LoadMotdAsync()
    {
        try
        {
            var model = await logonService.Bridge.MotdGetAsync();
            MotdText = model.Text;
            MotdTitle = model.Title;
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    public void ShowPage(string page)
    {
        // Clearing all three flags first keeps at most one section visible. A page name other than
        // the three cases leaves every section hidden.
        ShowPageRealmControl = ShowPageGamekeys = ShowPageUsers = false;

        switch (page)
        {
            case "RealmControl":
                ShowPageRealmControl = true;

                break;
            case "Gamekeys":
                ShowPageGamekeys = true;

                break;
            case "Users":
                ShowPageUsers = true;

                break;
        }
    }

    private async void GamekeyInfo(object obj)
    {
        try
        {
            // Looks the key up by GamekeyRevokeGamekey, the same input that revoke uses, and shows
            // the model's ToString text in a dialog.
            var model = await logonService.Bridge.GamekeyInfoGetAsync(GamekeyRevokeGamekey);

            Dialog.Show("Informationen zum Aktivierungsschlüssel", model.ToString());
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void UserSetNewPassword(object obj)
    {
        try
        {
            // With no user loaded, the handler returns silently and shows no toast.
            if (FoundUser == null) return;

            // The password is sent as typed. Only on success is the field emptied; the e-mail flag
            // keeps its value.
            await logonService.Bridge.UserPasswordPostAsync(FoundUser.Id, UserNewPassword, UserSendEmailWithPassword);
            Toast.Show($"Das Passwort für {FoundUser} wurde erfolgreich geändert.", "Information", false);
            UserNewPassword = "";
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void SetCommandcenterRecommended(object obj)
    {
        try
        {
            // For example, null, 0 or -3 return without a request, while 7 sends id 7 with the
            // current flag.
            if (CommandcenterSetRecommendedId is null or < 1)
                return;

            await logonService.Bridge.CommandcenterRecommendedPostAsync(CommandcenterSetRecommendedId.Value, CommandcenterSetRecommended);
            Toast.Show($"Leitstelle #{CommandcenterSetRecommendedId} ist nun {(CommandcenterSetRecommended ? "empfohlen" : "nicht empfohlen")}.", "Information", false);
            // Both inputs are reset only after the server accepts the change; a failure keeps them
            // for another try.
            CommandcenterSetRecommendedId = null;
            CommandcenterSetRecommended = false;
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void UserExtendTrial(object obj)
    {
        try
        {
            if (FoundUser == null) return;

            await logonService.Bridge.UserExtendtrialPostAsync(FoundUser.Id);
            Toast.Show($"Die Testversion für {FoundUser} wurde verlängert bzw. aktiviert.", "Information", false);

            // Reloads by the lookup fields as they stand now, not by FoundUser.Id, so the
            // refreshed FoundUser is whatever those fields currently match.
            FoundUser = await logonService.Bridge.UserFindGetAsync(OpenUserEmail, OpenUserUsername);
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void OpenUser(object obj)
    {
        try
        {
            // A failed lookup leaves the previous FoundUser in place.
            FoundUser = await logonService.Bridge.UserFindGetAsync(OpenUserEmail, OpenUserUsername);
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void DeleteUser(object obj)
    {
        try
        {
            if (FoundUser == null) return;

            await logonService.Bridge.UserDeleteAsync(FoundUser.Id);
            Toast.Show($"Das Konto {FoundUser} wurde gelöscht.", "Information", false);
            // Clearing FoundUser makes the password, trial and delete commands return early until
            // another lookup.
            FoundUser = null;
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void GamekeyRevoke(object obj)
    {
        try
        {
            // A failure keeps the key in the input.
            await logonService.Bridge.GamekeyDeleteAsync(GamekeyRevokeGamekey);
            Toast.Show("Der Aktivierungsschlüssel wurde gesperrt.", "Information", false);
            GamekeyRevokeGamekey = "";
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void GamekeyGenerate(object obj)
    {
        try
        {
            // For example, a GenerateGamekeyType of 0 requests (GamekeyType)1 and 2 requests
            // (GamekeyType)3. The returned keys are then written one per line.
            var model = await logonService.Bridge.GamekeyGenerateAsync((GamekeyType)(GenerateGamekeyType + 1), GenerateGamekeyAmount, GenerateGamekeyRemark);

            // A GUID name in the user's temp folder gives each generated batch its own file.
            var fileName = Path.GetTempPath() + Guid.NewGuid() + ".txt";
            await File.WriteAllLinesAsync(fileName, model);

            // UseShellExecute makes the system open the .txt file with its associated program.
            Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = fileName
            });

            // The amount falls back to 1 and the remark is cleared, while the key type keeps its
            // selection. None of this happens if any step above throws.
            GenerateGamekeyAmount = 1;
            GenerateGamekeyRemark = "";
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void RealmControlRestart(object obj)
    {
        try
        {
            var restService = new RestService();

            // The endpoint is the typed hostname plus /api over https. It is authorised with the
            // logged-in user's bearer token instead of going through Bridge.
            restService.Initialize($"https://{RealmControlHostname}/api", null, null, true);
            restService.PatchHeader("Authorization", "Bearer " + logonService.BearerToken);

            // Without a restart time the command stops here, before any request is sent.
            if (RealmControlRestartOn is null)
                return;

            // The time is sent as UTC text. For example, on a machine one hour ahead of UTC, a
            // local 14:00 is sent as 13:00:00.
            var result = await restService.ExecuteAsync("shutdown", RestSharp.Method.Post, [new RestParams("utcTime", RealmControlRestartOn.Value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"))]);

            // An unsuccessful response returns with no toast and keeps RealmControlRestartOn, so
            // only a confirmed request clears it.
            if (!result.Successful)
                return;

            // The "f" format shows the local value as a long date with a short time.
            Toast.Show($"Der Realm {RealmControlHostname} hat den Neustartbefehl für {RealmControlRestartOn:f} erhalten.", "Information", false);
            RealmControlRestartOn = null;
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }

    private async void SetMotd(object obj)
    {
        try
        {
            // A null title or text is sent as an empty string. Both inputs keep their values after
            // saving.
            await logonService.Bridge.MotdPostAsync(MotdTitle ?? "", MotdText ?? "");
            Toast.Show("Nachricht des Tages (MOTD) wurde geändert.", "Information", false);
        }
        catch (ClientError exception)
        {
            Toast.Show(exception.Message, "Fehler", true);
        }
        catch (Exception exception)
        {
            var error = logonService.HandleException(exception);
            Toast.Show(error.Message, "Fehler", true);
        }
    }
}
