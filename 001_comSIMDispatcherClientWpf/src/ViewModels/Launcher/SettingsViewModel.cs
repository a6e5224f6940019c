/*
 * Backs the launcher's settings screen. It mirrors the logged-in user and their settings from the
 * shared logon service, and turns commands into calls on that service's bridge for profile edits,
 * password changes, key redemption and personal access tokens. LogonService_LoggedInOut copies
 * User and UserSettings in on every login and logout, and most other methods then read or write
 * those two objects. Sound files and status colors are changed in UserSettings in memory; this
 * class passes them on only through SaveUserSettingsAsync. Most async commands share the
 * IsProcessing flag, so a second click while one call is under way does nothing. The methods with
 * a try block show ClientError messages as a toast and hand any other exception to the logon
 * service.
 */
namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using ReactiveUI;
    using ReactiveUI.Fody.Helpers;
    using Shared.Models;
    using Syncfusion.Windows.Shared;

    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Source of User, UserSettings, the bridge used for every server call, and the handler for
        /// non-ClientError exceptions. Its LoggedIn and LoggedOut events drive
        /// LogonService_LoggedInOut.
        /// </summary>
        private readonly Shared.Services.LogonService _logonService;
        /// <summary>
        /// Plays the sound for each of the nine sound slots in PlaySoundfile.
        /// </summary>
        private readonly Services.SoundService soundService;
        /// <summary>
        /// Set by ToggleEditMode and cleared by SaveAsync once the profile post succeeds. While it
        /// is true, the next save also posts email and names to the account.
        /// </summary>
        private bool profileChanged;

        /// <summary>
        /// Set only while a user is logged in; it keeps its last value after logout.
        /// </summary>
        [Reactive] public Models.UserBuyState BuyState { get; set; }
        /// <summary>
        /// Filled only in the active-trial case, so it keeps older text when the state later
        /// changes.
        /// </summary>
        [Reactive] public string BuyStateTrialUntil { get; set; }
        /// <summary>
        /// Preview colors for the status chosen in ComboBoxStatusColor_OnSelectionChanged; the two
        /// Set methods do not update them.
        /// </summary>
        [Reactive] public Color ColorStatusBackground { get; set; }
        [Reactive] public Color ColorStatusForeground { get; set; }

        /// <summary>
        /// Sound slot index 0 to 8. The same index-to-sound mapping is written out in
        /// SelectedIndexSoundChanged, PlaySoundfile, RemoveSoundfile and SetSoundfile, so adding a
        /// slot means changing all four.
        /// </summary>
        [Reactive] public int? SelectedIndexSound { get; set; }
        /// <summary>
        /// Path shown for the selected slot. It is set from UserSettings when the index changes,
        /// and by SetSoundfile and RemoveSoundfile.
        /// </summary>
        [Reactive] public string SelectedFilepathSound { get; set; }

        public ICommand CommandPlaySoundfile { get; init; }
        public ICommand CommandRemoveSoundfile { get; init; }
        public ICommand ResetOperationsListLayoutCommand { get; init; }
        public ICommand CommandSetSoundfile { get; init; }
        public ICommand ShopCommand { get; init; }

        /// <summary>
        /// Both opens or closes the key entry field and redeems the key, depending on whether
        /// GamekeyInput is blank.
        /// </summary>
        public ICommand GamekeyCommand { get; init; }
        [Reactive] public string GamekeyInput { get; set; }

        [Reactive] public bool IsEditMode { get; set; }
        [Reactive] public bool IsEnterCodeMode { get; set; }
        [Reactive] public bool IsChangePasswordMode { get; set; }
        [Reactive] public bool IsCreateTokenMode { get; set; }

        /// <summary>
        /// The private getters let the view set the passwords while only ChangePassword reads them.
        /// </summary>
        public string PasswordOld { private get; set; }
        public string PasswordNew { private get; set; }

        public ICommand ChangePasswordCommand { get; init; }

        public ICommand SaveCommand { get; init; }
        public ICommand ToggleEditModeCommand { get; init; }
        public ICommand ToggleChangePasswordModeCommand { get; init; }

        [Reactive] public User User { get; set; }

        [Reactive] public UserSettings UserSettings { get; set; }

        public ICommand ToggleCreateTokenModeCommand { get; init; }
        public ICommand CreatePersonalAccessTokenCommand { get; init; }
        public ICommand RevokePersonalAccessTokenCommand { get; init; }

        /// <summary>
        /// Holds only tokens that were neither revoked nor expired at the last fetch. Refresh and
        /// CreatePersonalAccessToken rebuild it, and RevokePersonalAccessToken removes single
        /// entries.
        /// </summary>
        public ObservableCollection<PersonalAccessToken> PersonalAccessTokens { get; init; }

        [Reactive] public PersonalAccessToken SelectedPersonalAccessToken { get; set; }

        [Reactive] public string CreatePersonalAccessTokenDescription { get; set; }

        /// <summary>
        /// Days of validity sent when a token is created. It starts at 1 and is reset to 1 after
        /// each successful creation.
        /// </summary>
        [Reactive] public int CreatePersonalAccessTokenDaysValid { get; set; }

        public SettingsViewModel(Shared.Services.LogonService logonService, Services.SoundService soundService)
        {
            _logonService = logonService;
            this.soundService = soundService;
            PersonalAccessTokens = [];
            CreatePersonalAccessTokenDaysValid = 1;
            // One handler serves both events, so login and logout both refresh User and
            // UserSettings.
            _logonService.LoggedIn += LogonService_LoggedInOut;
            _logonService.LoggedOut += LogonService_LoggedInOut;
            // WhenAnyValue also emits the current value on subscription. SelectedIndexSound is
            // null then, so SelectedIndexSoundChanged returns at once.
            this.WhenAnyValue(x => x.SelectedIndexSound).Subscribe(SelectedIndexSoundChanged);
            // Every command uses the shared CanExecute; RefreshCommand is declared outside this
            // class.
            RefreshCommand = new DelegateCommand<object>(Refresh, CanExecute);
            CommandPlaySoundfile = new DelegateCommand<object>(PlaySoundfile, CanExecute);
            CommandRemoveSoundfile = new DelegateCommand<object>(RemoveSoundfile, CanExecute);
            ResetOperationsListLayoutCommand = new DelegateCommand<object>(ResetOperationsListLayout, CanExecute);
            CommandSetSoundfile = new DelegateCommand<object>(SetSoundfile, CanExecute);
            ShopCommand = new DelegateCommand<object>(OpenShop, CanExecute);
            GamekeyCommand = new DelegateCommand<object>(Gamekey, CanExecute);
            ChangePasswordCommand = new DelegateCommand<object>(ChangePassword, CanExecute);
            SaveCommand = new DelegateCommand<object>(Save, CanExecute);
            ToggleEditModeCommand = new DelegateCommand<object>(ToggleEditMode, CanExecute);
            ToggleChangePasswordModeCommand = new DelegateCommand<object>(ToggleChangePasswordMode, CanExecute);
            ToggleCreateTokenModeCommand = new DelegateCommand<object>(ToggleCreateTokenMode, CanExecute);
            CreatePersonalAccessTokenCommand = new DelegateCommand<object>(CreatePersonalAccessToken, CanExecute);
            RevokePersonalAccessTokenCommand = new DelegateCommand<object>(RevokePersonalAccessToken, CanExecute);
        }

        private void ToggleCreateTokenMode(object obj)
        {
            IsCreateTokenMode = !IsCreateTokenMode;
        }

        /// <summary>
        /// Fetches all tokens of the account and keeps the active ones. It does not set
        /// IsProcessing, so it can run alongside the other commands.
        /// </summary>
        private async void Refresh(object obj)
        {
            try
            {
                // The old entries are removed once the answer is in, so two refreshes under way
                // do not both add theirs; a failed request leaves the list as it was.
                List<PersonalAccessToken> data = await _logonService.Bridge.AccountPersonalAccessTokenGetAsync();
                PersonalAccessTokens.Clear();
                // A token stays only if it is not revoked and its ValidUntil still lies ahead; one
                // that ran out a minute ago is dropped.
                foreach (PersonalAccessToken personalAccessToken in data.Where(token => !token.IsRevoked && token.ValidUntil > DateTimeOffset.Now)) PersonalAccessTokens.Add(personalAccessToken);
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch(Exception ex) 
            {
                _logonService.HandleException(ex);
            }
        }

        private async void CreatePersonalAccessToken(object obj)
        {
            // Does nothing while another call runs or when the description is blank.
            if (IsProcessing || string.IsNullOrWhiteSpace(CreatePersonalAccessTokenDescription)) return;
            try
            {
                IsProcessing = true;
                // The token text returned by the post is put on the clipboard only and not kept in
                // this view model.
                Clipboard.SetText(await _logonService.Bridge.AccountPersonalAccessTokenPostAsync(CreatePersonalAccessTokenDaysValid, CreatePersonalAccessTokenDescription));
                // The list is emptied before the fetch, so if the fetch throws, it stays empty
                // until the next refresh.
                PersonalAccessTokens.Clear();
                List<PersonalAccessToken> data = await _logonService.Bridge.AccountPersonalAccessTokenGetAsync();

                foreach (PersonalAccessToken personalAccessToken in data.Where(token => !token.IsRevoked && token.ValidUntil > DateTimeOffset.Now)) PersonalAccessTokens.Add(personalAccessToken);
                // Inputs are reset and the form is closed only after both calls succeed; on an
                // error the user keeps their entries.
                CreatePersonalAccessTokenDaysValid = 1;
                CreatePersonalAccessTokenDescription = "";
                IsCreateTokenMode = false;
                Helpers.Dialog.Show("Neues Token wurde erstellt", "Das Token wurde erfolgreich erstellt und in deiner Zwischenablage gespeichert. Füge es mit STRG+V bzw. Rechtsklick und Einfügen ein.");
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private async void RevokePersonalAccessToken(object obj)
        {
            // Needs a selected token. After the server delete succeeds, the entry is removed
            // locally without fetching the list again.
            if (IsProcessing || SelectedPersonalAccessToken == null) return;
            try
            {
                IsProcessing = true;
                // The Id goes through Convert.ToInt32 before the call; a value it cannot convert
                // ends in the general catch.
                await _logonService.Bridge.AccountPersonalAccessTokenDeleteAsync(Convert.ToInt32(SelectedPersonalAccessToken.Id));
                PersonalAccessTokens.Remove(SelectedPersonalAccessToken);
                SelectedPersonalAccessToken = null;
                Helpers.Toast.Show("Das Token wurde erfolgreich widerrufen und kann nicht mehr genutzt werden.", "Information");
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private async void ChangePassword(object obj)
        {
            if (IsProcessing) return;
            try
            {
                IsProcessing = true;
                // Posts the old and new password with the four leading arguments null; the change
                // mode closes only on success.
                await _logonService.Bridge.AccountPostAsync(null, null, null, null, PasswordOld, PasswordNew);
                Helpers.Toast.Show("Das Passwort wurde geändert.", "Information");
                IsChangePasswordMode = false;
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private void ToggleChangePasswordMode(object obj)
        {
            IsChangePasswordMode = !IsChangePasswordMode;
        }

        private void SelectedIndexSoundChanged(int? index)
        {
            // Copies the stored path of the chosen slot into SelectedFilepathSound; for example,
            // index 2 shows SoundfileRadioIn. A null index or missing settings leave the path as
            // is, and an index outside 0 to 8 keeps the current path through the default arm.
            if (index == null || UserSettings == null) return;
            SelectedFilepathSound = SelectedIndexSound switch
            {
                0 => UserSettings.SoundfileRingtone,
                1 => UserSettings.SoundfileRingtoneUrgent,
                2 => UserSettings.SoundfileRadioIn,
                3 => UserSettings.SoundfileRadioOut,
                4 => UserSettings.SoundfileFire,
                5 => UserSettings.SoundfileReminder,
                6 => UserSettings.SoundfileSpeakrequest,
                7 => UserSettings.SoundfileDispatch,
                8 => UserSettings.SoundfileStatuschange,
                _ => SelectedFilepathSound
            };
        }

        public void ComboBoxStatusColor_OnSelectionChanged(int status)
        {
            try
            {
                // For each color a stored hex string wins, otherwise Helpers.DefaultColors
                // supplies the default. Unlike the setters, this accepts any status number.
                if (UserSettings == null) return;
                // Creates empty maps when none exist, so the ContainsKey lookups below do not meet
                // a null dictionary.
                UserSettings.StatusHexColors ??= new Dictionary<int, string>();
                UserSettings.StatusHexFontColors ??= new Dictionary<int, string>();
                ColorStatusForeground = ConvertFromString(!UserSettings.StatusHexFontColors.ContainsKey(status)
                    ? Helpers.DefaultColors.StatusForeground(status)
                    : UserSettings.StatusHexFontColors[status]);
                ColorStatusBackground = ConvertFromString(!UserSettings.StatusHexColors.ContainsKey(status)
                    ? Helpers.DefaultColors.StatusBackground(status)
                    : UserSettings.StatusHexColors[status]);
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        private Color ConvertFromString(string str)
        {
            // Parses a color string such as "#FF8000"; a null result from the converter falls back
            // to white.
            var converted = ColorConverter.ConvertFromString(str);
            return (Color)(converted ?? Color.FromRgb(255, 255, 255));
        }

        public void SetStatusColorBackground(int status, object newColor)
        {
            try
            {
                // Only the settings object changes here; the preview properties keep their old
                // values. newColor must be a boxed Color, as the cast below requires.
                if (newColor == null || UserSettings == null) return;
                // Only statuses 1 to 9 are stored; any other number is ignored.
                if (status is < 1 or > 9) return;
                var color = (Color)newColor;
                if (!UserSettings.StatusHexColors.ContainsKey(status))
                    UserSettings.StatusHexColors.Add(status, ConvertToHex(color));
                else UserSettings.StatusHexColors[status] = ConvertToHex(color);
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        public void SetStatusColorForeground(int status, object newColor)
        {
            try
            {
                // Same rules as SetStatusColorBackground, but for the font color map.
                if (newColor == null || UserSettings == null) return;
                if (status is < 1 or > 9) return;
                var color = (Color)newColor;
                if (!UserSettings.StatusHexFontColors.ContainsKey(status))
                    UserSettings.StatusHexFontColors.Add(status, ConvertToHex(color));
                else UserSettings.StatusHexFontColors[status] = ConvertToHex(color);
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        private static string ConvertToHex(Color color)
        {
            // Writes red, green and blue as two uppercase hex digits each and drops alpha. R=255,
            // G=128, B=0 gives "#FF8000", so a half-transparent color reads back as fully opaque.
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        private async Task SaveAsync()
        {
            if (IsProcessing) return;
            try
            {
                IsProcessing = true;
                // If the profile post throws, the settings below are not saved and profileChanged
                // stays true, so the next save tries the profile again.
                if (profileChanged)
                {
                    await _logonService.Bridge.AccountPostAsync(User.Email, User.FirstName, User.LastName);
                    profileChanged = false;
                }

                await _logonService.SaveUserSettingsAsync();
                Helpers.Toast.Show("Die Einstellungen wurden gespeichert.", "Information");
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private async void Gamekey(object obj)
        {
            // A blank input only toggles the entry field. This check comes before the busy check,
            // so the field can be toggled while another call runs.
            if (string.IsNullOrWhiteSpace(GamekeyInput))
            {
                IsEnterCodeMode = !IsEnterCodeMode;
                return;
            }

            if (IsProcessing) return;
            try
            {
                IsProcessing = true;
                // Input of any length other than 41, or with an underscore, ends silently; the
                // finally block still clears IsProcessing.
                if (GamekeyInput.Length != 41 || GamekeyInput.Contains("_")) return;
                // Upper-cased before both validation and use, so lowercase input is accepted.
                GamekeyInput = GamekeyInput.ToUpper();
                GamekeyType value = await _logonService.Bridge.GamekeyValidateGetAsync(GamekeyInput);
                // NotValid stops with an error; RetailDE and UserRename ask for confirmation and
                // stop on No. Any other type goes on to redemption without a question.
                switch (value)
                {
                    case GamekeyType.NotValid:
                        Helpers.Toast.Show("Der Aktivierungsschlüssel ist ungültig", "Fehler", true);
                        return;
                    case GamekeyType.RetailDE:
                    {
                        if (!Helpers.Dialog.ShowYesNo("SIM Dispatcher: Standard-Edition",
                                $"Wenn der Aktivierungsschlüssel eingelöst wird, wird dieser verbindlich an dein Konto \"{User.Username} ({User.Email})\" gebunden. Der Aktivierungsschlüssel kann dann nicht mehr verwendet werden.")) return;
                        break;
                    }
                    case GamekeyType.UserRename:
                    {
                        if (!Helpers.Dialog.ShowYesNo("SIM Dispatcher: Kontoumbenennung",
                                $"Wenn der Aktivierungsschlüssel eingelöst wird, wird dieser verbindlich an dein Konto \"{User.Username} ({User.Email})\" gebunden. Der Aktivierungsschlüssel kann dann nicht mehr verwendet werden.")) return;
                        break;
                    }
                }

                await _logonService.Bridge.GamekeyUsePostAsync(GamekeyInput);
                Helpers.Toast.Show("Der Aktivierungsschlüssel wurde erfolgreich auf dein Konto angewendet.", "Information");
                // Set only after the key was applied successfully.
                _logonService.ForceRefreshToken = true;
                GamekeyInput = "";
                IsEnterCodeMode = false;
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private void LogonService_LoggedInOut(object sender, EventArgs e)
        {
            // On logout User is null, and the method stops after copying the nulls, leaving
            // BuyState and BuyStateTrialUntil as they were.
            User = _logonService.User;
            UserSettings = _logonService.UserSettings;
            if (User == null) return;
            // Missing settings are replaced by a new empty UserSettings in this view model only;
            // this code does not hand it back to the logon service.
            UserSettings ??= new UserSettings();
            // A full version wins over any trial date. A trial counts as active only while
            // TrialUntil is later than the current UTC time, and the date is shown in the current
            // culture's short date format.
            if (User.Fullversion)
            {
                BuyState = Models.UserBuyState.Retail;
            }
            else if (User.TrialUntil > DateTime.UtcNow)
            {
                BuyState = Models.UserBuyState.TrialActive;
                BuyStateTrialUntil = $"Testversion bis zum {User.TrialUntil:d}";
            }
            else
            {
                BuyState = Models.UserBuyState.TrialExpired;
            }
        }

        private void OpenShop(object obj)
        {
            // The string "Rename" opens the account rename product page and any other string opens
            // the retail page. UseShellExecute lets the system's default handler open the address.
            Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = (string)obj == "Rename" ? "https://store.example/products/simdispatcher-account-rename" : "https://store.example/products/simdispatcher-retail"
            });
        }

        private void PlaySoundfile(object obj)
        {
            try
            {
                // No sound plays for a null index or one outside 0 to 8.
                if (SelectedIndexSound == null) return;
                switch (SelectedIndexSound)
                {
                    case 0:
                        soundService.RingtoneNormal();
                        break;
                    case 1:
                        soundService.RingtoneUrgent();
                        break;
                    case 2:
                        soundService.RadioIn();
                        break;
                    case 3:
                        soundService.RadioOut();
                        break;
                    case 4:
                        soundService.NotificationFire();
                        break;
                    case 5:
                        soundService.NotificationReminder();
                        break;
                    case 6:
                        soundService.NotificationSpeak();
                        break;
                    case 7:
                        soundService.Dispatch();
                        break;
                    case 8:
                        soundService.Statuschange();
                        break;
                }
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        private void RemoveSoundfile(object obj)
        {
            try
            {
                if (SelectedIndexSound == null) return;
                // Clears the path of the selected slot in memory only; nothing is saved here.
                SelectedFilepathSound = null;
                switch (SelectedIndexSound)
                {
                    case 0:
                        UserSettings.SoundfileRingtone = null;
                        break;
                    case 1:
                        UserSettings.SoundfileRingtoneUrgent = null;
                        break;
                    case 2:
                        UserSettings.SoundfileRadioIn = null;
                        break;
                    case 3:
                        UserSettings.SoundfileRadioOut = null;
                        break;
                    case 4:
                        UserSettings.SoundfileFire = null;
                        break;
                    case 5:
                        UserSettings.SoundfileReminder = null;
                        break;
                    case 6:
                        UserSettings.SoundfileSpeakrequest = null;
                        break;
                    case 7:
                        UserSettings.SoundfileDispatch = null;
                        break;
                    case 8:
                        UserSettings.SoundfileStatuschange = null;
                        break;
                }
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        private async void ResetOperationsListLayout(object obj)
        {
            if (IsProcessing) return;
            try
            {
                IsProcessing = true;
                // Works on the logon service's settings and saves at once, unlike the sound and
                // color edits, which wait for SaveAsync.
                _logonService.UserSettings.DispolistDataGridOptions = "";
                await _logonService.SaveUserSettingsAsync();
                Helpers.Toast.Show("Die Spalten der Einsatzliste wurden zurückgesetzt.", "Information");
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        private async void Save(object obj)
        {
            // Async void wrapper so the command can await SaveAsync; ToggleEditMode awaits
            // SaveAsync directly.
            await SaveAsync();
        }

        private void SetSoundfile(object obj)
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = "WAV-Dateien (*.wav)|*.wav"
                };
                var result = dialog.ShowDialog();
                if (!(result.HasValue && result.Value)) return;
                var path = dialog.FileName;
                // Cancelling, a blank path, no selected slot or no settings on the logon service
                // all end the method with nothing changed.
                if (SelectedIndexSound == null || string.IsNullOrWhiteSpace(path) || _logonService.UserSettings == null) return;
                // The path is written to the selected slot in memory only; saving happens through
                // SaveAsync.
                SelectedFilepathSound = path;
                switch (SelectedIndexSound)
                {
                    case 0:
                        UserSettings.SoundfileRingtone = path;
                        break;
                    case 1:
                        UserSettings.SoundfileRingtoneUrgent = path;
                        break;
                    case 2:
                        UserSettings.SoundfileRadioIn = path;
                        break;
                    case 3:
                        UserSettings.SoundfileRadioOut = path;
                        break;
                    case 4:
                        UserSettings.SoundfileFire = path;
                        break;
                    case 5:
                        UserSettings.SoundfileReminder = path;
                        break;
                    case 6:
                        UserSettings.SoundfileSpeakrequest = path;
                        break;
                    case 7:
                        UserSettings.SoundfileDispatch = path;
                        break;
                    case 8:
                        UserSettings.SoundfileStatuschange = path;
                        break;
                }
            }
            catch (ClientError ex)
            {
                Helpers.Toast.Show(ex.Message, "Fehler", true);
            }
            catch (Exception ex)
            {
                _logonService.HandleException(ex);
            }
        }

        private async void ToggleEditMode(object obj)
        {
            // Every toggle marks the profile changed, so entering edit mode is enough for the next
            // save to post the profile.
            profileChanged = true;
            // Leaving edit mode saves first and only then flips the flag. SaveAsync catches its
            // own errors, so the mode is left even when saving failed.
            if (IsEditMode) await SaveAsync();
            IsEditMode = !IsEditMode;
        }
    }
}
