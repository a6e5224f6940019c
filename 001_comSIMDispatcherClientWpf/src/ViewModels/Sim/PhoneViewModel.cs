/*
 * Runs the dispatcher's phone panel: it mirrors the realm service's active incoming or outgoing
 * call into ActiveCall, and turns commands and hotkey events into accept, hold and disconnect
 * requests on RealmService.Bridge. A one-second DispatcherTimer checks the waiting calls and plays
 * a ringtone at most once per interval. Talk plays out a scripted exchange of chat bubbles in
 * Messages, with delays, and can then hang up, report that no doctor is available, or send a
 * supporter to an operation picked in a modal window. Several steps wait on delays, so each one
 * checks ActiveCall or IsDialing again after the wait. The constructor hooks events on the
 * longer-lived RealmService, and Dispose removes them.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using com.SIMDispatcher.Client.Wpf.Extensions;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.Windows.Sim;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Windows.Shared;
using ReactiveUI.Fody.Helpers;
using static com.SIMDispatcher.Client.Wpf.Services.RealmService;

#endregion

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class PhoneViewModel : BaseViewModel, IDisposable
{
    /// <summary>
    /// Minimum gap between two ringtones. It is measured against DateTime.Now, not game time, so
    /// game speed does not stretch or shrink it.
    /// </summary>
    private const int RingtoneIntervallSeconds = 8;
    /// <summary>
    /// Filtered copy of RealmService.PhoneBookEntries for the view. PhoneBookSearchTextChanged
    /// clears and refills it on every change of the search text.
    /// </summary>
    public ObservableCollection<PhoneBookEntry> PhoneBookEntries { get; set; } = new();
    /// <summary>
    /// Chat bubbles for the current call. Talk and an accepted outgoing call append to it, and it
    /// is cleared when a call ends if the user setting asks for that.
    /// </summary>
    public ObservableCollection<Textbubble> Messages { get; set; } = new();
    private readonly LogonService logonService;
    private readonly SoundService soundService;
    private readonly DispatcherTimer tmRingtone;
    /// <summary>
    /// Id of the call that was active when an EndCall dialog started. Talk compares it after its
    /// delays so that only that same call is hung up.
    /// </summary>
    private int? disconnectIncomingCallId;
    /// <summary>
    /// Null until the first ringtone plays. After that it is compared with RingtoneIntervallSeconds
    /// on every timer tick.
    /// </summary>
    private DateTime? lastPlayRingtone;
    private readonly CompositeDisposable subscriptions = new();

    public PhoneViewModel(RealmService realmService, LogonService logonService, SoundService soundService)
    {
        RealmService = realmService;
        this.logonService = logonService;
        this.soundService = soundService;
        // DynamicData's WhenValueChanged emits the current value first by default, so ActiveCall
        // and IsDialing are set from the present call state as soon as the view model is built.
        RealmService.WhenValueChanged(x => x.IncomingCallActive).Subscribe(ActiveIncomingCallChanged).DisposeWith(subscriptions);
        RealmService.WhenValueChanged(x => x.OutgoingCallActive).Subscribe(ActiveOutgoingCallChanged).DisposeWith(subscriptions);
        RealmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;
        RealmService.PhoneAcceptFirstHotkey += RealmServiceOnPhoneAcceptFirstHotkey;
        RealmService.PhoneAcceptSelectedHotkey += RealmServiceOnPhoneAcceptSelectedHotkey;
        RealmService.PhoneHangupHotkey += RealmServiceOnPhoneHangupHotkey;
        RealmService.PhoneHoldHotkey += RealmServiceOnPhoneHoldHotkey;
        // All the commands share the base class's CanExecute. Hotkeys bypass it, because their
        // handlers call the methods directly.
        FirstCallCommand = new DelegateCommand<object?>(FirstCall, CanExecute);
        AcceptCallCommand = new DelegateCommand<object?>(Call, CanExecute);
        EndCallCommand = new DelegateCommand<object?>(EndCall, CanExecute);
        HoldCallCommand = new DelegateCommand<object?>(HoldCall, CanExecute);
        TalkCommand = new DelegateCommand<object?>(Talk, CanExecute);
        HotkeyCommand = new DelegateCommand<object?>(RealmService.HotkeyHandler, CanExecute);
        // Created without an explicit dispatcher, so the timer ticks on the thread that builds the
        // view model. That lets PlayRingtoneIfNecessary read the collections without marshalling.
        tmRingtone = new DispatcherTimer();
        tmRingtone.Tick += TmWorker_Tick;
        tmRingtone.Interval = new TimeSpan(0, 0, 1);
        tmRingtone.Start();
        // This subscription also fires at once with the initial null text, which fills
        // PhoneBookEntries with the full phone book.
        this.WhenValueChanged(x => x.PhoneBookSearchText).Subscribe(PhoneBookSearchTextChanged);
    }

    /// <summary>
    /// A blank search shows every entry. Otherwise the match is a case-insensitive substring test
    /// on Name, done by lowering both sides. For example, "ret" keeps an entry named "Rettung".
    /// </summary>
    public void PhoneBookSearchTextChanged(string searchText)
    {
        if (string.IsNullOrWhiteSpace(searchText))
        {
            PhoneBookEntries.Clear();
            PhoneBookEntries.AddRange(RealmService.PhoneBookEntries);
        }
        else
        {
            PhoneBookEntries.Clear();
            PhoneBookEntries.AddRange(RealmService.PhoneBookEntries.Where(entry => entry.Name.ToLower().Contains(searchText.ToLower())));
        }
    }

    public ICommand AcceptCallCommand { get; init; }
    /// <summary>
    /// The call being talked on, either incoming or outgoing. Null means idle, and Call, FirstCall
    /// and HoldCall test it before acting.
    /// </summary>
    [Reactive]
    public Call? ActiveCall { get; set; }
    public ICommand HotkeyCommand { get; init; }
    public ICommand EndCallCommand { get; init; }
    public ICommand FirstCallCommand { get; init; }
    public ICommand HoldCallCommand { get; init; }
    public ObservableCollection<IncomingCall> IncomingCalls => RealmService.IncomingCalls;
    public RealmService RealmService { get; }
    [Reactive]
    public IncomingCall? SelectedIncomingCall { get; set; }
    [Reactive]
    public string? PhoneBookSearchText { get; set; }
    [Reactive]
    public PhoneBookEntry? SelectedPhoneBookEntry { get; set; }
    public ICommand TalkCommand { get; init; }
    /// <summary>
    /// True from the moment an outgoing call appears until it becomes null, even before ActiveCall
    /// is set. EndCall and Talk treat it as an outgoing call, and it mutes the ringtone.
    /// </summary>
    [Reactive]
    public bool IsDialing { get; set; }

    /// <summary>
    /// Unhooks the call subscriptions and the realm service's handlers and stops the timer.
    /// </summary>
    public void Dispose()
    {
        subscriptions.Dispose();
        RealmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
        RealmService.PhoneAcceptFirstHotkey -= RealmServiceOnPhoneAcceptFirstHotkey;
        RealmService.PhoneAcceptSelectedHotkey -= RealmServiceOnPhoneAcceptSelectedHotkey;
        RealmService.PhoneHangupHotkey -= RealmServiceOnPhoneHangupHotkey;
        RealmService.PhoneHoldHotkey -= RealmServiceOnPhoneHoldHotkey;
        tmRingtone?.Stop();
        SelectedIncomingCall = null;
        ActiveCall = null;
    }

    /// <summary>
    /// Each hotkey handler passes a null parameter, so it behaves like the matching command invoked
    /// without an argument.
    /// </summary>
    private void RealmServiceOnPhoneHoldHotkey(object sender, EventArgs e)
    {
        HoldCall(null);
    }

    private void RealmServiceOnPhoneHangupHotkey(object sender, EventArgs e)
    {
        EndCall(null);
    }

    private void RealmServiceOnPhoneAcceptSelectedHotkey(object sender, EventArgs e)
    {
        Call(null);
    }

    private void RealmServiceOnPhoneAcceptFirstHotkey(object sender, EventArgs e)
    {
        FirstCall(null);
    }

    /// <summary>
    /// Receives every change of the service's active incoming call. A non-null call stops the
    /// ringtone. Null clears the chat only when the user setting is on, and IsDialing is left
    /// untouched.
    /// </summary>
    private void ActiveIncomingCallChanged(IncomingCall? incomingCall)
    {
        ActiveCall = incomingCall;
        if (ActiveCall == null)
            if (logonService.UserSettings.ClearPhoneMessagesOnCallEnd)
                Messages.Clear();
        if (ActiveCall != null)
            soundService.RingtoneStop();
    }

    /// <summary>
    /// Receives every change of the service's active outgoing call. Null stops the dial tone and
    /// resets the dialing state. Any other call starts the dial tone for its state and, for a Ring
    /// call, accepts it locally after its delay.
    /// </summary>
    private async void ActiveOutgoingCallChanged(OutgoingCall? outgoingCall)
    {
        if (outgoingCall == null)
        {
            // A busy or unreachable call keeps its tone looping until the call ends.
            soundService.DialStop();
            ActiveCall = null;
            IsDialing = false;
            if (logonService.UserSettings.ClearPhoneMessagesOnCallEnd)
                Messages.Clear();
            return;
        }

        IsDialing = true;
        // The two flags pick the tone from the call state. Ring passes false for both, and
        // NotFound or Busy sets exactly one of them.
        soundService.DialStart(outgoingCall.State == CallState.NotFound, outgoingCall.State == CallState.Busy);
        // Only a Ring call is answered later; NotFound and Busy calls just keep the tone going.
        if (outgoingCall.State != CallState.Ring)
            return;

        // If the call ends during this wait, the null branch clears IsDialing, and the check below
        // stops the late accept. Example: DelayToAccept runs three seconds, the user hangs up
        // after one, and after the wait only DialStop runs again.
        await Task.Delay(outgoingCall.DelayToAccept);
        soundService.DialStop();
        if (!IsDialing)
            return;

        ActiveCall = outgoingCall;
        // The accepted state and the game-time stamp are written onto the call object itself. No
        // request is sent to the bridge.
        ActiveCall.State = CallState.Accept;
        ActiveCall.CallAcceptOn = RealmService.Gametime;
        Messages.Add(new Textbubble
        {
            Text = outgoingCall.TextOnAccept.UseSyntax(),
            Subtext = RealmService.Gametime.ToString("HH:mm")
        });
    }

    /// <summary>
    /// Accepts the selected waiting call. When nothing is selected and exactly one call waits, that
    /// call is selected first. With two or more calls and no selection, nothing happens.
    /// </summary>
    private async void Call(object? obj)
    {
        if (ActiveCall != null)
            return;
        try
        {
            if (SelectedIncomingCall == null && IncomingCalls is { Count: 1 })
                SelectedIncomingCall = IncomingCalls.First();
            if (SelectedIncomingCall != null)
                await RealmService.Bridge.IncomingCallAcceptPostAsync(SelectedIncomingCall.Id);
        }
        catch (ClientError ex)
        {
            // A ClientError's message is shown to the user as a toast. Any other exception goes to
            // the logon service's handler. The other command methods follow the same pattern.
            Toast.Show(ex.Message, "Fehler", true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }

    /// <summary>
    ///     ends the active call
    /// </summary>
    /// <param name="obj"></param>
    private async void EndCall(object? obj)
    {
        try
        {
            // The outgoing test comes first, so a call that is still dialing is disconnected as
            // outgoing even while ActiveCall is null.
            if (ActiveCall is OutgoingCall || IsDialing)
                await RealmService.Bridge.OutgoingCallDisconnectPostAsync();
            else if (ActiveCall is IncomingCall) await RealmService.Bridge.IncomingCallDisconnectPostAsync();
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

    /// <summary>
    /// Picks the first Ring call by line priority: Emergency, then Ambulance, ExternalCC,
    /// Regular. An id below 1 counts as "none found", so call ids are expected to be positive.
    /// </summary>
    private async void FirstCall(object? obj)
    {
        if (ActiveCall != null)
            return;
        try
        {
            // Four passes over IncomingCalls, one per line in priority order. Within a line, the
            // earliest ringing call in collection order wins. Example: [Regular #5 ringing,
            // Ambulance #9 ringing] picks #9 in the second pass.
            var incomingToPickUpId = 0;
            foreach (var incomingCall in IncomingCalls)
                if (incomingCall.State == CallState.Ring && incomingCall.Line == IncomingCallLine.Emergency)
                {
                    incomingToPickUpId = incomingCall.Id;
                    break;
                }

            if (incomingToPickUpId < 1)
                foreach (var incomingCall in IncomingCalls)
                    if (incomingCall.State == CallState.Ring && incomingCall.Line == IncomingCallLine.Ambulance)
                    {
                        incomingToPickUpId = incomingCall.Id;
                        break;
                    }

            if (incomingToPickUpId < 1)
                foreach (var incomingCall in IncomingCalls)
                    if (incomingCall.State == CallState.Ring && incomingCall.Line == IncomingCallLine.ExternalCC)
                    {
                        incomingToPickUpId = incomingCall.Id;
                        break;
                    }

            if (incomingToPickUpId < 1)
                foreach (var incomingCall in IncomingCalls)
                    if (incomingCall.State == CallState.Ring && incomingCall.Line == IncomingCallLine.Regular)
                    {
                        incomingToPickUpId = incomingCall.Id;
                        break;
                    }

            if (incomingToPickUpId < 1)
                return;
            await RealmService.Bridge.IncomingCallAcceptPostAsync(incomingToPickUpId);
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
    
    /// <summary>
    /// Only acts while a call is active. The hold request carries no call id.
    /// </summary>
    private async void HoldCall(object? obj)
    {
        if (ActiveCall == null)
            return;
        try
        {
            await RealmService.Bridge.IncomingCallHoldPostAsync();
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

    /// <summary>
    /// Runs on every one-second tick and plays at most one ringtone per call.
    /// </summary>
    private void PlayRingtoneIfNecessary()
    {
        try
        {
            // Stays silent during a call, while dialing, at a game speed below 1, when the
            // connection is lost, or while the workplace is Busy.
            if (ActiveCall != null || RealmService.Gamespeed < 1 || ConnectionLost || RealmService.MyWorkplace.Status == WorkplaceStatus.Busy || IsDialing)
                return;
            // Example: a ringtone played at 10:00:00 makes the ticks up to 10:00:07 return here,
            // so the tick at 10:00:08 may ring again.
            if (lastPlayRingtone.HasValue)
                if ((DateTime.Now - lastPlayRingtone.Value).TotalSeconds < RingtoneIntervallSeconds)
                    return;
            // A ringing Emergency call wins and plays the urgent ringtone; any other waiting line
            // plays the normal one. After either plays, lastPlayRingtone restarts the 8 second
            // gap.
            foreach (var incomingCall in IncomingCalls)
                if (incomingCall.Line == IncomingCallLine.Emergency && incomingCall.State == CallState.Ring)
                {
                    soundService.RingtoneUrgent();
                    lastPlayRingtone = DateTime.Now;
                    return;
                }

            foreach (var incomingCall in IncomingCalls)
                if (incomingCall.Line != IncomingCallLine.Emergency && incomingCall.State == CallState.Ring)
                {
                    soundService.RingtoneNormal();
                    lastPlayRingtone = DateTime.Now;
                    return;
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
    ///     talk to the person on th phone
    /// </summary>
    /// <param name="obj"></param>
    private async void Talk(object? obj)
    {
        try
        {
            var dialog = (CallDialog)obj;
            if (dialog.Action == CallDialogAction.EndCall)
                disconnectIncomingCallId = ActiveCall.Id;
            Messages.Add(new Textbubble
            {
                FromMe = true,
                Text = dialog.Question,
                Subtext = RealmService.Gametime.ToString("HH:mm")
            });
            await Task.Delay(2400);
            if (ActiveCall == null)
                return;
            Messages.Add(new Textbubble
            {
                Text = dialog.Answer,
                Subtext = RealmService.Gametime.ToString("HH:mm")
            });
            // The no-doctor report is sent only for an incoming call that carries a participant
            // unit id.
            if (dialog.Action == CallDialogAction.NoDoctorAvailable)
                if (ActiveCall is IncomingCall ic)
                    if (ic.ParticipantUnitId != null)
                        await RealmService.Bridge.UnitNodoctorPostAsync(ic.ParticipantUnitId.Value);
            if (dialog.Action is CallDialogAction.EndCall or CallDialogAction.NoDoctorAvailable)
            {
                // Random.Next(1000, 2000) waits between 1000 and 1999 ms before hanging up.
                await Task.Delay(new Random().Next(1000, 2000));
                // Disconnects the incoming call only if it is still the one recorded at the start.
                // If another incoming call became active during the delays, it stays connected. An
                // outgoing or dialing call is disconnected instead.
                if (disconnectIncomingCallId != null && ActiveCall?.Id == disconnectIncomingCallId && ActiveCall is IncomingCall)
                    await RealmService.Bridge.IncomingCallDisconnectPostAsync();
                else if (ActiveCall is OutgoingCall || IsDialing)
                    await RealmService.Bridge.OutgoingCallDisconnectPostAsync();
            }

            if (dialog.Action is CallDialogAction.PoliceRequest or CallDialogAction.RoadServiceRequest or CallDialogAction.EnergyServiceProviderRequest)
            {
                // Random.Next(1000) waits between 0 and 999 ms before the operation picker opens.
                await Task.Delay(new Random().Next(1000));
                // GetService returns null when the window is not registered in the scope. In that
                // case the request ends quietly.
                var window = RealmService.Scope.ServiceProvider.GetService<OperationSelectionWindow>();
                if (window == null)
                    return;
                // ShowDialog blocks here until the window closes. With no operation chosen, or one
                // without a location, nothing is sent.
                window.ShowDialog();
                if (window.SelectedOperation?.Location == null)
                    return;
                // The doubled braces produce literal "{RandomText:...}" markers in the string
                // before UseSyntax processes it. The keywords are joined with ", " and nulls are
                // skipped, so [A, null, B] becomes "A, B".
                Messages.Add(new Textbubble
                {
                    FromMe = true,
                    Text = ($"{$"{{RandomText:Adresse ist|Adresse lautet|Das ist|Bei|Das wäre|Ort ist|Einsatzort}} {window.SelectedOperation.Location}"} " +
                           $"{{RandomText:dort|,|da}} {window.SelectedOperation.Keywords.Where(keyword => keyword != null).Aggregate("", (current, keyword) => current + (!string.IsNullOrWhiteSpace(current) ? $", {keyword}" : keyword.ToString()))}").UseSyntax(),
                    Subtext = RealmService.Gametime.ToString("HH:mm")
                });
                // Waits between 1 and 2 seconds, then sends the supporter kind that matches the
                // dialog action and adds the reply bubble.
                await Task.Delay(new Random().Next(1000, 2000));
                switch (dialog.Action)
                {
                    case CallDialogAction.PoliceRequest:
                        await RealmService.Bridge.OperationSendSupporterPostAsync(window.SelectedOperation.Id, "police");
                        Messages.Add(new Textbubble
                        {
                            Text = "{RandomText:Schicke ich euch|Ist auf dem Weg|Alles klar, kommt|Machen sich auf den Weg|Kommen|Gleich da|Kann bisschen dauern|Kann dauern|Die kommen|Streife kommt|Streife ist in der Nähe|Alles klar}...".UseSyntax(),
                            Subtext = RealmService.Gametime.ToString("HH:mm")
                        });
                        break;
                    case CallDialogAction.RoadServiceRequest:
                        await RealmService.Bridge.OperationSendSupporterPostAsync(window.SelectedOperation.Id, "roadservice");
                        Messages.Add(new Textbubble
                        {
                            Text = "{RandomText:Wir kommen zu euch|Ist auf dem Weg|Alles klar, kommt|Machen sich auf den Weg|Kommen|Gleich da|Kann bisschen dauern|Kann dauern}...".UseSyntax(),
                            Subtext = RealmService.Gametime.ToString("HH:mm")
                        });
                        break;
                    case CallDialogAction.EnergyServiceProviderRequest:
                        await RealmService.Bridge.OperationSendSupporterPostAsync(window.SelectedOperation.Id, "energyprovider");
                        Messages.Add(new Textbubble
                        {
                            Text = "{RandomText:Schicke ich euch|Ist auf dem Weg|Alles klar, Notdienst kommt|Machen sich auf den Weg|Kommen|Notdienst ist gleich da|Kann bisschen dauern|Notdienst kommt|Ich rufe die Bereitschaft an|Bereitschaftsdienst kommt|Bereitschaft kommt|Alles klar}...".UseSyntax(),
                            Subtext = RealmService.Gametime.ToString("HH:mm")
                        });
                        break;
                }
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

    /// <summary>
    /// Fires once per second for as long as the timer runs. Dispose stops it.
    /// </summary>
    private void TmWorker_Tick(object? sender, EventArgs e)
    {
        PlayRingtoneIfNecessary();
    }
}
