/*
 * Backs the radio panel of a simulation session: the user picks which radio groups are heard and
 * which one transmits, sends predefined or free-text radio messages through realmService.Bridge,
 * and sees incoming broadcasts as chat bubbles. Outgoing messages go to the active radio group, or
 * to the first group when none is active. Incoming broadcasts arrive through the
 * RadiogroupBroadcastReceived handler attached in the constructor, and Dispose must be called to
 * detach both handlers. In the send paths a ClientError is shown as a toast, and any other
 * exception goes to logonService.HandleException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class RadioViewModel : BaseViewModel, IDisposable
{
    private readonly LogonService logonService;
    private readonly RealmService realmService;
    private readonly SoundService soundService;
    /// <summary>
    /// Id of the unit matched by the last CallUnitByTextAsync run. It is reset to null at the start
    /// of each run and is null when nothing matched.
    /// </summary>
    private int? lastCalledUnitId;

    public RadioViewModel(RealmService realmService, LogonService logonService, SoundService soundService)
    {
        this.realmService = realmService;
        this.logonService = logonService;
        this.soundService = soundService;
        realmService.RadiogroupBroadcastReceived += RealmService_RadiogroupBroadcastReceived;
        realmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;
        // All four commands share the same CanExecute guard. HotkeyCommand passes its parameter
        // straight to the realm service and not to a method of this class.
        HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
        SpeakerCommand = new DelegateCommand<object>(RadiogroupSpeaker, CanExecute);
        MicrophoneCommand = new DelegateCommand<object>(RadiogroupMicrophone, CanExecute);
        TalkCommand = new DelegateCommand<object>(CommandTalk, CanExecute);
        // Fills TextCommandcenters with every value of the enum in declaration order, so each
        // predefined message, including CallUnit and Text, gets an entry.
        foreach (object value in Enum.GetValues(typeof(RadiogroupTextCommandcenter)))
            TextCommandcenters.Add((RadiogroupTextCommandcenter)value);
    }

    public ObservableCollection<Textbubble> Messages { get; init; } = new ObservableCollection<Textbubble>();

    /// <summary>
    /// Holds the callsign prefix the user typed. CallUnitByTextAsync overwrites it with the full
    /// callsign it matched.
    /// </summary>
    [Reactive]
    public string? CallForCallsign { get; set; }

    [Reactive]
    public string? CustomText { get; set; }

    [Reactive]
    public bool ShowPopupCustomText { get; set; }

    public ICommand HotkeyCommand { get; init; }

    public ICommand MicrophoneCommand { get; init; }

    /// <summary>
    /// Returns the realm service's own list, so toggles made here change the groups that the
    /// service holds.
    /// </summary>
    public List<Radiogroup> Radiogroups => realmService.Radiogroups;

    public ICommand SpeakerCommand { get; init; }

    public ICommand TalkCommand { get; init; }

    public List<RadiogroupTextCommandcenter> TextCommandcenters { get; init; } = new List<RadiogroupTextCommandcenter>();

    #region Public - Methods

    /// <summary>
    /// Matches CallForCallsign as a case-insensitive prefix in three passes over the vehicles:
    /// verbal callsign first, then short callsign, then full callsign. Each pass takes the first
    /// vehicle in list order. Example: ' 12 ' is trimmed to '12'; if no verbal callsign starts with
    /// it but a short callsign '12/1' does, CallForCallsign becomes '12/1' and that unit's id is
    /// sent.
    /// </summary>
    public async Task CallUnitByTextAsync()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(CallForCallsign))
                return;
            var callsign = CallForCallsign.Trim();
            lastCalledUnitId = null;
            foreach (Vehicle vehicle in realmService.Vehicles)
            {
                // Only the verbal callsign is checked for blank before StartsWith; the short and
                // full passes call StartsWith directly.
                if (!string.IsNullOrWhiteSpace(vehicle.Unit.CallsignVerbal) && vehicle.Unit.CallsignVerbal.StartsWith(callsign, StringComparison.InvariantCultureIgnoreCase))
                {
                    CallForCallsign = vehicle.Unit.CallsignVerbal;
                    lastCalledUnitId = vehicle.Unit.Id;
                    break;
                }
            }
            int? unitId2 = lastCalledUnitId;
            if (!unitId2.HasValue)
            {
                foreach (Vehicle vehicle2 in realmService.Vehicles)
                {
                    if (vehicle2.Unit.CallsignShort.StartsWith(callsign, StringComparison.InvariantCultureIgnoreCase))
                    {
                        CallForCallsign = vehicle2.Unit.CallsignShort;
                        lastCalledUnitId = vehicle2.Unit.Id;
                        break;
                    }
                }
            }
            unitId2 = lastCalledUnitId;
            if (!unitId2.HasValue)
            {
                foreach (Vehicle vehicle3 in realmService.Vehicles)
                {
                    if (vehicle3.Unit.Callsign.StartsWith(callsign, StringComparison.InvariantCultureIgnoreCase))
                    {
                        CallForCallsign = vehicle3.Unit.Callsign;
                        lastCalledUnitId = vehicle3.Unit.Id;
                        break;
                    }
                }
            }
            unitId2 = lastCalledUnitId;
            // Posts when no unit matched, sending a null unit id, or when the matched id is 1 or
            // higher. A matched id of 0 or below sends nothing.
            if (!unitId2.HasValue || unitId2.Value >= 1)
            {
                // First() throws on an empty group list; that exception lands in the general catch
                // and goes to HandleException.
                var radiogroup = realmService.Radiogroups.FirstOrDefault(x => x.IsActive) ?? realmService.Radiogroups.First();
                await realmService.Bridge.RadiogroupPostAsync(radiogroup.Id, RadiogroupTextCommandcenter.CallUnit, lastCalledUnitId, "");
            }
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
    /// Detaches both realm service handlers, which otherwise stay attached and keep running after
    /// the view is gone.
    /// </summary>
    public void Dispose()
    {
        realmService.RadiogroupBroadcastReceived -= RealmService_RadiogroupBroadcastReceived;
        realmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
    }

    #endregion

    #region Private - Methods

    /// <summary>
    /// Handler for TalkCommand. Its parameter must be a RadiogroupTextCommandcenter value, and a
    /// Gamespeed below 1 counts as paused, in which case nothing is sent. Because it is async void,
    /// exceptions are caught here.
    /// </summary>
    private async void CommandTalk(object obj)
    {
        if (realmService.Gamespeed < 1)
            Toast.Show("Die Sitzung ist pausiert.", "Information", false);
        else
        {
            try
            {
                var textCommandcenter = (RadiogroupTextCommandcenter)obj;
                if (textCommandcenter == RadiogroupTextCommandcenter.CallUnit)
                    await CallUnitByTextAsync();
                else if (textCommandcenter == RadiogroupTextCommandcenter.Text && string.IsNullOrWhiteSpace(CustomText))
                {
                    // Text with no custom text toggles the input popup instead of posting. The
                    // user then fills CustomText and presses Text again to send.
                    ShowPopupCustomText = !ShowPopupCustomText;
                }
                else
                {
                    var radiogroup = realmService.Radiogroups.FirstOrDefault(x => x.IsActive) ?? realmService.Radiogroups.First();
                    // These messages carry unit id 0 and the current CustomText, whatever it
                    // holds.
                    await realmService.Bridge.RadiogroupPostAsync(radiogroup.Id, textCommandcenter, 0, CustomText);
                    if (textCommandcenter == RadiogroupTextCommandcenter.Text)
                    {
                        // Only a sent Text message clears the input and closes the popup; other
                        // commands leave CustomText as it is.
                        CustomText = "";
                        ShowPopupCustomText = false;
                    }
                }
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
    }

    /// <summary>
    /// Activating a group unmutes it and deactivates every other group, so this command leaves at
    /// most one group active. Toggling an active group off only clears its flag.
    /// </summary>
    private void RadiogroupMicrophone(object obj)
    {
        var radioGroup = (Radiogroup)obj;
        radioGroup.IsActive = !radioGroup.IsActive;
        if (radioGroup.IsActive)
        {
            radioGroup.IsMuted = false;
            foreach (var item in realmService.Radiogroups.Where(item => item.Id != radioGroup.Id))
                item.IsActive = false;
        }
    }

    /// <summary>
    /// Muting a group also deactivates it, so a muted group stops being the transmit target.
    /// Unmuting leaves IsActive off.
    /// </summary>
    private void RadiogroupSpeaker(object obj)
    {
        var radioGroup = (Radiogroup)obj;
        radioGroup.IsMuted = !radioGroup.IsMuted;
        if (radioGroup.IsMuted)
            radioGroup.IsActive = false;
    }

    /// <summary>
    /// Shows a broadcast only if its group is in the list and not muted. A message sent from this
    /// workplace plays the outgoing sound and renders as FromMe; any other message plays the
    /// incoming sound. The bubble time comes from the simulation's Gametime. ClientError is ignored
    /// here without a toast.
    /// </summary>
    private void RealmService_RadiogroupBroadcastReceived(object sender, RealmService.RadiogroupBroadcastReceivedEventArgs e)
    {
        try
        {
            if (realmService.Radiogroups.Any(x => e.RadiogroupBroadcast.RadiogroupId == x.Id && !x.IsMuted))
            {
                if (realmService.MyWorkplace.Number == e.RadiogroupBroadcast.FromWorkplaceNumber)
                    soundService.RadioOut();
                else
                    soundService.RadioIn();
                var messages = Messages;
                var textbubble = new Textbubble();
                textbubble.FromMe = realmService.MyWorkplace.Number == e.RadiogroupBroadcast.FromWorkplaceNumber;
                textbubble.Subtext = realmService.Gametime.ToString("HH:mm");
                textbubble.Text = e.RadiogroupBroadcast.Text;
                messages.Add(textbubble);
            }
        }
        catch (ClientError)
        {
        }
        catch (Exception ex2)
        {
            logonService.HandleException(ex2);
        }
    }

    #endregion
}
