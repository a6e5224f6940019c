/*
 * Drives the launcher's account screens: sign-in, registration, the forgot-password request and
 * setting a new password with a reset code. CurrentState picks which screen is active, and the
 * commands move it between states. The three network actions follow the same pattern. Blank
 * required fields make the action return silently, and IsProcessing is set while the call runs. A
 * ClientError's message is toasted directly, while any other exception is first turned into a
 * ClientError by LogonService.HandleException. A successful sign-in or registration stores the
 * credentials in the Windows Credential Manager.
 */
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Windows.Launcher;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Meziantou.Framework.Win32;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;
using System;
using System.Windows.Input;
using GARVAZA.Shared.Interfaces;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

public class LoginViewModel : BaseViewModel
{
    /// <summary>
    /// Screen shown by the launcher. The flow ForgotPassword then ResetPassword must run in that
    /// order, because the final step reuses the email entered in the ForgotPassword step.
    /// </summary>
    public enum State
    {
        Login,
        Register,
        ForgotPassword,
        ResetPassword
    }

    private readonly ICryptoService cryptoService;
    private readonly LogonService logonService;

    [Reactive]
    public State CurrentState { get; set; }

    [Reactive]
    public string RegisterUsername { get; set; }

    [Reactive]
    public string RegisterFirstname { get; set; }

    [Reactive]
    public string RegisterLastname { get; set; }

    [Reactive]
    public string RegisterEmail { get; set; }

    [Reactive]
    public string RegisterPassword { get; set; }

    [Reactive]
    public string LoginUsername { get; set; }

    [Reactive]
    public string LoginPassword { get; set; }

    [Reactive]
    public string ForgotPasswordEmail { get; set; }

    /// <summary>
    /// Code the user receives after ResetPassword requests it. It is sent together with
    /// ForgotPasswordEmail and NewPasswordReset.
    /// </summary>
    [Reactive]
    public string PasswordResetCode { get; set; }

    [Reactive]
    public string NewPasswordReset { get; set; }

    public ICommand SigninCommand { get; init; }

    public ICommand SecondaryCommand { get; init; }

    public ICommand ForgotPasswordCommand { get; init; }

    public ICommand ResetPasswordCommand { get; init; }

    public ICommand SetNewPasswordCommand { get; init; }

    public ICommand RegisterCommand { get; init; }

    /// <summary>
    /// All six commands share the CanExecute predicate inherited from BaseViewModel.
    /// </summary>
    public LoginViewModel(LogonService logonService, ICryptoService cryptoService)
    {
        this.logonService = logonService;
        this.cryptoService = cryptoService;

        SigninCommand = new DelegateCommand<object>(Signin, CanExecute);
        SecondaryCommand = new DelegateCommand<object>(Secondary, CanExecute);
        ForgotPasswordCommand = new DelegateCommand<object>(ForgotPassword, CanExecute);
        ResetPasswordCommand = new DelegateCommand<object>(ResetPassword, CanExecute);
        RegisterCommand = new DelegateCommand<object>(Register, CanExecute);
        SetNewPasswordCommand = new DelegateCommand<object>(SetNewPassword, CanExecute);
    }

    /// <summary>
    /// Final step of password recovery. On success it shows a confirmation and returns to the Login
    /// screen; on any failure the state stays at ResetPassword so the user can retry.
    /// </summary>
    private async void SetNewPassword(object obj)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(PasswordResetCode) ||string.IsNullOrWhiteSpace(ForgotPasswordEmail) ||string.IsNullOrWhiteSpace(NewPasswordReset)) {
                return;
            }            

            IsProcessing = true;
            // The new password is AES-encrypted before sending, as in Register, whereas LoginAsync
            // receives passwords unencrypted.
            await logonService.Bridge.AccountPasswordRecoverPostAsync(PasswordResetCode, ForgotPasswordEmail,cryptoService.EncryptWithAes(NewPasswordReset));
            Toast.Show("Dein Passwort wurde geändert.", "Information", false);
            IsProcessing = false;

            CurrentState = State.Login;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError cex = logonService.HandleException(ex);
            Toast.Show(cex.Message, "Fehler", true);
        }
        finally {
            IsProcessing = false;
        }        
    }

    /// <summary>
    /// Creates the account, then signs in with the new credentials so the user does not have to log
    /// in separately.
    /// </summary>
    private async void Register(object? obj)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(RegisterUsername) ||
                string.IsNullOrWhiteSpace(RegisterEmail) ||
                string.IsNullOrWhiteSpace(RegisterFirstname) ||
                string.IsNullOrWhiteSpace(RegisterLastname) ||
                string.IsNullOrWhiteSpace(RegisterPassword)) {
                return;
            }

            IsProcessing = true;
            await logonService.Bridge.AccountRegisterPostAsync(RegisterUsername, RegisterEmail, RegisterFirstname, RegisterLastname, cryptoService.EncryptWithAes(RegisterPassword));
            Toast.Show("Dein Konto wurde erfolgreich erstellt.", "Information", false);

            // The email, not RegisterUsername, is used as the login name, and the plain password
            // is passed, not the encrypted one sent above.
            await logonService.LoginAsync(RegisterEmail, RegisterPassword);
            // Reached only if LoginAsync did not throw, so only credentials that signed in are
            // saved, under the target "SIM Dispatcher" for this machine.
            CredentialManager.WriteCredential("SIM Dispatcher", RegisterEmail, RegisterPassword, CredentialPersistence.LocalMachine);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError cex = logonService.HandleException(ex);
            Toast.Show(cex.Message, "Fehler", true);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Requests a reset code for the email and advances to the ResetPassword screen only when the
    /// request succeeds.
    /// </summary>
    private async void ResetPassword(object? obj)
    {
        try {
            if (string.IsNullOrWhiteSpace(ForgotPasswordEmail)) {
                return;
            }

            IsProcessing = true;
            await logonService.Bridge.AccountPasswordForgotGetAsync(ForgotPasswordEmail);
            IsProcessing = false;

            CurrentState = State.ResetPassword;
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError cex = logonService.HandleException(ex);
            Toast.Show(cex.Message, "Fehler", true);
        }
        finally {
            IsProcessing = false;
        }
    }

    private void ForgotPassword(object? obj)
    {
        CurrentState = State.ForgotPassword;
    }

    /// <summary>
    /// Toggle used by the secondary button. From Login it goes to Register, and from Register,
    /// ForgotPassword or ResetPassword it returns to Login.
    /// </summary>
    private void Secondary(object? obj)
    {
        CurrentState = CurrentState != State.Login ? State.Login : State.Register;
    }    

    private async void Signin(object? obj)
    {
        try   {
            if (string.IsNullOrWhiteSpace(LoginPassword) || string.IsNullOrWhiteSpace(LoginUsername)) {
                return;
            }

            IsProcessing = true;
            await logonService.LoginAsync(LoginUsername, LoginPassword);
            // Skipped when LoginAsync throws, so failed credentials are never stored.
            CredentialManager.WriteCredential("SIM Dispatcher", LoginUsername, LoginPassword, CredentialPersistence.LocalMachine);
        }
        catch (ClientError ex)
        {
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            ClientError cex = logonService.HandleException(ex);
            Toast.Show(cex.Message, "Fehler", true);
        }
        finally 
        {
            IsProcessing = false;
        }        
    }
}
