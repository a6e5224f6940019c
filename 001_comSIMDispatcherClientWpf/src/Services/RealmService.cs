/*
 * Mirrors the live state of one dispatcher session on the client and exposes it to WPF views
 * through observable collections, reactive properties and events. SetSessionId and then
 * InitializeAsync must run first: InitializeAsync loads Session, points Bridge at the realm and
 * builds Vehicles, Locations and the other lookup lists that SyncAsync and the push handlers read.
 * SyncAsync replaces the collections with a full snapshot. StartRealmtimeSyncAsync then opens a
 * SignalR hub whose pushes are applied one by one on the UI dispatcher. Four timers run alongside:
 * a game clock, a ping that detects an ended session, a watchkeeper that restarts a dropped hub,
 * and a cleanup of old messages and notifications. UI code requests actions through methods such
 * as ShowOperation or HotkeyHandler, which only raise events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using com.SIMDispatcher.Shared.Extensions;

using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;

using ReactiveUI;

namespace com.SIMDispatcher.Client.Wpf.Services;

public class RealmService : ReactiveUI.ReactiveObject, IDisposable
{
   
    #region fields

	#region services
	/// <summary>
	/// Supplies the bearer token, language, current user and the exception handler used by the
	/// catch blocks here. It also raises AuthHeaderChanged, which InitializeAsync subscribes to.
	/// </summary>
	private readonly com.SIMDispatcher.Shared.Services.LogonService logonService;
	private readonly SoundService soundService;
	#endregion

	#region timers

	/// <summary>
	/// All four timers get a zero due time in the constructor, so each fires at once, before any
	/// session is loaded. The ping and watchkeeper callbacks therefore check hub for null, and
	/// TmClock does nothing while Gamespeed is still 0.
	/// </summary>
	private readonly System.Threading.Timer tmClock;
	private readonly System.Threading.Timer tmHubWatchkeeper;
	private readonly System.Threading.Timer tmPing;
	private readonly System.Threading.Timer tmClear;
	#endregion

	#region properties

	/// <summary>
	/// Null until StartRealmtimeSyncAsync builds it. A non-null hub blocks a second
	/// StartRealmtimeSyncAsync call and lets the ping and watchkeeper timers do their work.
	/// </summary>
	private HubConnection hub;
    /// <summary>
    /// Set by SetSessionId and read only by InitializeAsync to fetch the session, so it must be set
    /// before that call.
    /// </summary>
    private System.Int32 sessionId;

	private com.SIMDispatcher.Shared.Models.Commandcenter comandcenter;
	private System.Int32 gamespeed;
	private System.DateTime gametime;
	private com.SIMDispatcher.Shared.Models.IncomingCall incomigCallActive;
	private com.SIMDispatcher.Shared.Models.OutgoingCall outgoingCallActive;
	private com.SIMDispatcher.Shared.Models.Workplace myWorkplace;
	private System.Int32 reduceMissionload;
	private com.SIMDispatcher.Shared.Models.Session session;
	#endregion

	#endregion

	#region constructors

	public RealmService(com.SIMDispatcher.Shared.Implementations.IRealmBridge bridge, com.SIMDispatcher.Shared.Services.LogonService logonService, SoundService soundService)
    {
        this.Bridge = bridge;
        this.logonService = logonService;
        this.soundService = soundService;

		// Periods: the clock runs every second, the ping every 10 s and the cleanup every 60 s.
		// The watchkeeper gets an infinite period and re-arms itself at the end of each run.
		tmClock = new System.Threading.Timer(TmClock_DoWork, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1));
		tmPing = new System.Threading.Timer(TmPing_DoWork, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(10));
		tmHubWatchkeeper = new System.Threading.Timer(TmHubWatchkeeper_DoWork, null, System.TimeSpan.Zero, System.Threading.Timeout.InfiniteTimeSpan);
		tmClear = new System.Threading.Timer(TmClear_DoWork, null, System.TimeSpan.Zero, System.TimeSpan.FromSeconds(60));
	}
	#endregion

	#region events

	public event RealmService.AddToSuggestionRequestedEventHandler AddToSuggestionRequested;

	public event RealmService.ConnectionStateChangedEventHandler ConnectionStateChanged;

	public event RealmService.MapVehicleChangedEventHandler MapVehicleChanged;

	public event RealmService.RadiogroupBroadcastReceivedEventHandler RadiogroupBroadcastReceived;

	public event RealmService.SessionClosedEventHandler SessionClosed;

	public event RealmService.ShowOnMapRequestedEventHandler ShowOnMapRequested;

	public event RealmService.ShowOperationRequestedEventHandler ShowOperationRequested;

	public event RealmService.HotkeyEventHandler OperationNewHotkey;

	public event RealmService.HotkeyEventHandler OperationNewWithLocationHotkey;

	public event RealmService.HotkeyEventHandler OperationSaveHotkey;

	public event RealmService.HotkeyEventHandler OperationCloseHotkey;

	public event RealmService.HotkeyEventHandler OperationClearHotkey;

	public event RealmService.HotkeyEventHandler OperationSuggestHotkey;

	public event RealmService.HotkeyEventHandler OperationUpgradeHotkey;

	public event RealmService.HotkeyEventHandler OperationResourcesHotkey;

	public event RealmService.HotkeyEventHandler OperationClearSuggestionHotkey;

	public event RealmService.HotkeyEventHandler OperationDispatchHotkey;

	public event RealmService.HotkeyEventHandler OperationMaskCallerHotkey;

	public event RealmService.HotkeyEventHandler OperationMaskPickupOnHotkey;

	public event RealmService.HotkeyEventHandler OperationMaskLocationHotkey;

	public event RealmService.HotkeyEventHandler OperationMaskEventHotkey;

	public event RealmService.HotkeyEventHandler OperationMaskPatientHotkey;

	public event RealmService.HotkeyEventHandler PhoneAcceptFirstHotkey;

	public event RealmService.HotkeyEventHandler PhoneAcceptSelectedHotkey;

	public event RealmService.HotkeyEventHandler PhoneHangupHotkey;

	public event RealmService.HotkeyEventHandler PhoneHoldHotkey;

	public event RealmService.HotkeyEventHandler WorkplaceDndHotkey;
	#endregion
	#region observable properties

	/// <summary>
	/// The newest dispatch message sits at index 0; TmClear trims the tail once there are more than
	/// 50 entries.
	/// </summary>
	public ObservableCollection<string> DispatchMessages { get; init; } = new ObservableCollection<string>();
	public ObservableCollection<com.SIMDispatcher.Shared.Models.IncomingCall> IncomingCalls { get; init; } = new ObservableCollection<com.SIMDispatcher.Shared.Models.IncomingCall>();
    public ObservableCollection<Models.Textbubble> IntercomMessages { get; init; } = new ObservableCollection<Models.Textbubble>();
    public ObservableCollection<com.SIMDispatcher.Shared.Models.IntercomWriting> IntercomWritings { get; init; } = new ObservableCollection<com.SIMDispatcher.Shared.Models.IntercomWriting>();
    /// <summary>
    /// A plain auto-property with no change notification. The watchkeeper keeps it in step with the
    /// hub and announces each change through ConnectionStateChanged. It starts true, so the first
    /// successful connect counts as a change.
    /// </summary>
    public bool IsDisconnected { get; set; } = true;
	public ObservableCollection<com.SIMDispatcher.Shared.Models.Notification> Notifications { get; init; } = new ObservableCollection<com.SIMDispatcher.Shared.Models.Notification>();
	public ObservableCollection<com.SIMDispatcher.Shared.Models.Operation> Operations { get; init; } = new ObservableCollection<com.SIMDispatcher.Shared.Models.Operation>();
	public ObservableCollection<com.SIMDispatcher.Shared.Models.Workplace> Workplaces { get; init; } = new ObservableCollection<com.SIMDispatcher.Shared.Models.Workplace>();
	#endregion

	#region properties

	public com.SIMDispatcher.Shared.Implementations.IRealmBridge Bridge { get; }
	/// <summary>
	/// Each reactive property below has a private setter that goes through RaiseAndSetIfChanged, so
	/// PropertyChanged fires only when the new value differs. The values come from InitializeAsync,
	/// SyncAsync, the hub pushes and TmClock.
	/// </summary>
	[ReactiveUI.Fody.Helpers.Reactive]
	public com.SIMDispatcher.Shared.Models.Commandcenter Commandcenter
	{
		get => comandcenter;
		private set => this.RaiseAndSetIfChanged(ref comandcenter, value);
	}

    [ReactiveUI.Fody.Helpers.Reactive]
    public System.Int32 Gamespeed
	{
		get => this.gamespeed;
		private set => this.RaiseAndSetIfChanged(ref this.gamespeed, value);
	}

	[ReactiveUI.Fody.Helpers.Reactive]
	public System.DateTime Gametime
	{
		get => this.gametime;
		private set => this.RaiseAndSetIfChanged(ref this.gametime, value);
	}

    [ReactiveUI.Fody.Helpers.Reactive]
    public com.SIMDispatcher.Shared.Models.IncomingCall IncomingCallActive
	{
		get => this.incomigCallActive;
		private set => this.RaiseAndSetIfChanged(ref this.incomigCallActive, value);
	}

	[ReactiveUI.Fody.Helpers.Reactive]
	public com.SIMDispatcher.Shared.Models.OutgoingCall OutgoingCallActive
	{
		get => this.outgoingCallActive;
		private set => this.RaiseAndSetIfChanged(ref this.outgoingCallActive, value);
	}

	public List<com.SIMDispatcher.Shared.Models.Keyword> Keywords { get; private set; }

	/// <summary>
	/// Set from outside this class. Push_Operation compares each newly arriving operation with it
	/// and raises ShowOperationRequested on a match. Nothing here resets it, so the value stays in
	/// effect until it is replaced.
	/// </summary>
	public System.Nullable<int> LastCreatedOperationId { get; set; } = null;
	public List<com.SIMDispatcher.Shared.Models.Location> Locations { get; private set; }

	[ReactiveUI.Fody.Helpers.Reactive]
	public com.SIMDispatcher.Shared.Models.Workplace MyWorkplace
	{
		get => this.myWorkplace;
		private set => this.RaiseAndSetIfChanged(ref this.myWorkplace, value);
	}

    public List<com.SIMDispatcher.Shared.Models.Radiogroup> Radiogroups { get; private set; }

	[ReactiveUI.Fody.Helpers.Reactive]
	public System.Int32 ReduceMissionload
	{
		get => this.reduceMissionload;
		private set => this.RaiseAndSetIfChanged(ref this.reduceMissionload, value);
	}

	/// <summary>
	/// Assigned by SetScope. Dispose calls Dispose on it without a null check, so SetScope must
	/// have run before Dispose.
	/// </summary>
	public Microsoft.Extensions.DependencyInjection.IServiceScope Scope { get; private set; }

	[ReactiveUI.Fody.Helpers.Reactive]
	public com.SIMDispatcher.Shared.Models.Session Session
	{
		get => this.session;
		private set => this.RaiseAndSetIfChanged(ref this.session, value);
	}

    public List<com.SIMDispatcher.Shared.Models.Statuspage> Statuspages { get; private set; }

	public List<Client.Wpf.Models.Vehicle> Vehicles { get; private set; }
	public List<com.SIMDispatcher.Shared.Models.PhoneBookEntry> PhoneBookEntries { get; set; }
	#endregion

	#region methods

	/// <summary>
	/// Teardown runs in this order: stop the token updates, dispose the timers so no new callbacks
	/// start, dispose the hub, empty the collections, drop the subscribers of the seven non-hotkey
	/// events, and finally dispose the scope from SetScope.
	/// </summary>
	public void Dispose()
	{
		logonService.AuthHeaderChanged -= LogonService_AuthHeaderChanged;

		tmClock?.Dispose();
		tmClear?.Dispose();
		tmPing?.Dispose();
		tmHubWatchkeeper?.Dispose();

		hub?.DisposeAsync();

		Notifications?.Clear();
		Operations?.Clear();
		Locations?.Clear();
		Keywords?.Clear();
		Radiogroups?.Clear();
		Statuspages?.Clear();
		Vehicles?.Clear();
		Workplaces?.Clear();
		IncomingCalls?.Clear();

		AddToSuggestionRequested = null;
		ConnectionStateChanged = null;
		MapVehicleChanged = null;
		RadiogroupBroadcastReceived = null;
		SessionClosed = null;
		ShowOnMapRequested = null;
		ShowOperationRequested = null;

		Scope.Dispose();
	}

	/// <summary>
	/// The text is not added locally. IntercomMessages only grows in the Push_IntercomMessageSend
	/// handler, which marks entries from this user with FromMe. A ClientError reaches the caller
	/// unchanged; any other failure goes to HandleException and the call completes normally.
	/// </summary>
	public async System.Threading.Tasks.Task SessionHubIntercomMessageSendAsync(System.String text)
    {
        try
        {
			await hub.SendAsync("Push_IntercomMessageSend", text);
		}
        catch (Shared.Models.ClientError)
		{
			throw;
		}
		catch (System.Exception e)
		{
			logonService.HandleException(e);
		}
	}

    /// <summary>
    /// Sends this user's typing flag. The Push_IntercomMessageWriting handler ignores pushes that
    /// carry this user's own username, so IntercomWritings only lists other users. Errors are
    /// handled as in the intercom send.
    /// </summary>
    public async System.Threading.Tasks.Task SessionHubIntercomMessageWritingAsync(System.Boolean isWriting)
	{
        try
        {
			await hub.SendAsync("Push_IntercomMessageWriting", isWriting);
        }
        catch (Shared.Models.ClientError)
		{
			throw;
		}
		catch (System.Exception e)
		{
			logonService.HandleException(e);
		}
	}

	/// <summary>
	/// Sends unit ids together with one in-suggestion flag; the Push_UnitInSuggestion handler
	/// applies such a flag to the matching vehicles. Errors are handled as in the intercom send.
	/// </summary>
	public async System.Threading.Tasks.Task SessionHubNotifyAboutUnitsInSuggestionAsync(System.Int32[] unitIds, System.Boolean inSuggestion)
	{
		try
		{
			await hub.SendAsync("Push_UnitInSuggestion", unitIds, inSuggestion);
		}
        catch (Shared.Models.ClientError)
		{
			throw;
		}
		catch (System.Exception e)
		{
			logonService.HandleException(e);
		}
	}

	/// <summary>
	/// Reads Session, so InitializeAsync must have completed. It builds the hub against the realm
	/// host (https when RealmIsSsl is set) and registers every push handler before StartAsync, so
	/// no push arrives without a handler. hub is assigned before the start, so a failed start still
	/// blocks a second call; the watchkeeper then retries the start every second.
	/// </summary>
	public async System.Threading.Tasks.Task StartRealmtimeSyncAsync()
	{
		if (hub != null)
		{
			throw new System.InvalidOperationException("RealmService is already in realmtime synchronisation");
		}
		try
		{
			hub = new HubConnectionBuilder()
							.WithUrl(this.Session.RealmIsSsl ? $"https://{this.Session.RealmHostname}/hubs/session" : $"http://{this.Session.RealmHostname}/hubs/session", connection =>
						{
							// The token is read from logonService each time the connection asks
							// for one. A restart by the watchkeeper therefore uses the current
							// token, not the one valid at build time.
							connection.AccessTokenProvider = () => System.Threading.Tasks.Task.FromResult(logonService.BearerToken)!;
						})
							.ConfigureLogging(logging =>
						{
							logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Information);
						}).Build();

			// The client sends a keep-alive every 4 s and treats the connection as lost when
			// nothing arrives from the server for 11 s. The Closed handler then logs it and the
			// watchkeeper restarts it.
			hub.KeepAliveInterval = System.TimeSpan.FromSeconds(4);
			hub.ServerTimeout = System.TimeSpan.FromSeconds(11);

			// SignalR runs these callbacks off the UI thread, so every handler hands its work to
			// the WPF dispatcher with BeginInvoke. The collections and reactive properties are
			// only changed there, in the order the pushes were queued.
			hub.On<System.DateTime>("Push_Gametime", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() => this.Gametime = x);
			});

			hub.On<System.Int32, System.String, System.String, System.DateTime, System.String>("Push_IntercomMessageSend", (workplaceNumber, workplaceUserShortname, workplaceUsername, sendOn, text) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// If MyWorkplace is null, reading Username throws. The catch below passes
						// that to HandleException and the message is not added.
						if (workplaceUsername == MyWorkplace.Username)
						{
							soundService.ChatOut();
						}
						else
						{
							soundService.ChatIn();
						}
						// Example Subtext: user "user1" at workplace 3, sending at 14:05, gives
						// "user1 (ELP 3) - 14:05 Uhr".
						IntercomMessages.Add(new Models.Textbubble
						{
							FromMe = workplaceUsername == MyWorkplace.Username,
							Text = text,
							Subtext = $"{workplaceUsername} (ELP {workplaceNumber}) - {sendOn:HH:mm} Uhr"
						});
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, System.String, System.String, System.Boolean>("Push_IntercomMessageWriting", (workplaceNumber, workplaceUserShortname, workplaceUsername, isWriting) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						if (workplaceUsername == MyWorkplace.Username)
						{
							return;
						}
						// Each push with true appends an entry. A push with false removes only the
						// first entry with that username; Remove(null) does nothing when none is
						// listed.
						if (isWriting)
						{
							IntercomWritings.Add(new Shared.Models.IntercomWriting
							{
								WorkplaceNumber = workplaceNumber,
								WorkplaceUsername = workplaceUsername,
								WorkplaceUserShortname = workplaceUserShortname
							});
						}
						else
						{
							IntercomWritings.Remove(IntercomWritings.FirstOrDefault(x => x.WorkplaceUsername == workplaceUsername));
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32>("Push_Gamespeed", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() => this.Gamespeed = x);
			});

			hub.On<System.String>("Push_DispatchMessage", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					// Inserting at index 0 keeps the list newest first, so TmClear can cut the
					// oldest entries from the end.
					DispatchMessages.Insert(0, x);
				});
			});

			hub.On<System.Int32>("Push_ReduceMissionload", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() => this.ReduceMissionload = x);
			});

			hub.On<Shared.Models.SessionAccess>("Push_Access", (x) =>
			{
				// This changes the existing Session object rather than replacing it, so the
				// Session property itself raises no change notification here.
				Application.Current.Dispatcher.BeginInvoke(() => Session.Access = x);
			});

			hub.On<Shared.Models.IncomingCall>("Push_IncomingCall", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Upsert by Id: a known call is updated in place, so views bound to that
						// instance stay attached; an unknown call is appended.
						if (IncomingCalls.Any(y => y.Id == x.Id))
						{
							var incomingCall = IncomingCalls.Single(y => y.Id == x.Id);
							incomingCall.Update(x);
						}
						else
						{
							IncomingCalls.Add(x);
						}
						// Any call connected to my workplace becomes the active call, even a
						// dissolved one. The following check then clears it, so the order of these
						// two blocks matters. The listed instance is used, so a push for the call
						// that is already active changes nothing.
						if (x.WorkplaceConnectedNumber == MyWorkplace.Number)
						{
							IncomingCallActive = IncomingCalls.Single(y => y.Id == x.Id);
						}
						if (IncomingCallActive?.Id == x.Id)
						{
							if (x.State.Equals(Shared.Models.CallState.Gone))
							{
								IncomingCallActive = null;
							}
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32>("Push_IncomingCallDelete", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Remove(null) is a no-op. A delete for an id not in the list therefore
						// changes nothing, apart from clearing IncomingCallActive if it has that
						// id.
						IncomingCalls.Remove(IncomingCalls.FirstOrDefault(y => y.Id == x));
						if (IncomingCallActive?.Id == x)
						{
							IncomingCallActive = null;
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<Shared.Models.OutgoingCall>("Push_OutgoingCall", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Only outgoing calls connected to this workplace are tracked; pushes for
						// other workplaces are dropped. A null MyWorkplace throws here, and the
						// exception goes to HandleException.
						if (MyWorkplace.Number == x.WorkplaceConnectedNumber)
						{
							OutgoingCallActive = x;
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32>("Push_OutgoingCallDelete", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// The payload is a workplace number, not a call id. The active outgoing
						// call is cleared when its WorkplaceConnectedNumber matches. Example: an
						// active call on workplace 4 is cleared by a delete push carrying 4 and
						// kept by one carrying 7.
						if (OutgoingCallActive?.WorkplaceConnectedNumber == x)
						{
							OutgoingCallActive = null;
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<Shared.Models.Notification>("Push_Notification", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// New notifications are inserted directly after the existing
						// SpeakingRequest entries. This keeps requests grouped at the top and
						// puts the newest non-request next. Example: with 2 requests already
						// present, a new item goes to index 2.
						Notifications.Insert(Notifications.Count(y => y.Category == Shared.Models.NotificationCateory.SpeakingRequest), x);
						// Categories missing from this switch are inserted with no sound. A
						// Servermessage shows a toast and plays no sound.
						switch (x.Category)
						{
							case Shared.Models.NotificationCateory.StatusChange:
								soundService.Statuschange();
								break;

							case Shared.Models.NotificationCateory.Information:
							case Shared.Models.NotificationCateory.SpeakingRequest:
								soundService.NotificationSpeak();
								break;
							case Shared.Models.NotificationCateory.DispatcherChanges:
								// The Info sound plays for notifications with no user (UserId < 1)
								// or from another user. The current user's own DispatcherChanges notifications
								// are silent.
								if (x.UserId < 1 || x.UserId != logonService.User.Id)
								{
									soundService.NotificationInfo();
								}
								break;
							case Shared.Models.NotificationCateory.FireAlertSystem:
								soundService.NotificationFire();
								break;
							case Shared.Models.NotificationCateory.PickupReminder:
								soundService.NotificationReminder();
								break;
							case Shared.Models.NotificationCateory.Servermessage:
								Client.Wpf.Helpers.Toast.Show(x.Text, "Servernachricht", false);
								break;
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<Shared.Models.Operation>("Push_Operation", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// This is the same upsert as for incoming calls, but a new operation goes
						// to index 0, so the list runs newest first. Only a new arrival is
						// compared with LastCreatedOperationId.
						if (Operations.Any(y => y.Id == x.Id))
						{
							var operation = Operations.Single(y => y.Id == x.Id);
							operation.Update(x);
						}
						else
						{
							Operations.Insert(0, x);
							// The operation this workplace just created is shown when it arrives.
							if (x.Id == LastCreatedOperationId)
							{
								ShowOperation(x);
							}
						}
					}
					catch (Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32>("Push_OperationDelete", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						Operations.Remove(Operations.FirstOrDefault(y => y.Id == x));
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, Shared.Models.OperationMessage>("Push_OperationMessage", (operationId, message) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// The newest message goes to index 0. Messages for an operation not in
						// Operations are dropped.
						var operation = Operations.SingleOrDefault(x => x.Id == operationId);
						operation?.Messages.Insert(0, message);
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, Shared.Models.OperationRessource>("Push_OperationRessource", (operationId, ressource) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Resources for an unknown operation are dropped. A resource that is
						// already listed is updated in place through Update.
						var operation = Operations.SingleOrDefault(x => x.Id == operationId);
						if (operation == null)
						{
							return;
						}
						if (operation.Ressources.Any(x => x.Id == ressource.Id))
						{
							var operationRessource = operation.Ressources.Single(x => x.Id == ressource.Id);
							operationRessource.Update(ressource);
						}
						else
						{
							// A new resource takes its initial status from the matching vehicle; a
							// unit left out of Vehicles gives it no status.
							ressource.UnitStatus = Vehicles.SingleOrDefault(x => x.Unit.Id == ressource.UnitId)?.Status;

							operation.Ressources.Add(ressource);
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<Shared.Models.Workplace>("Push_Workplace", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Workplaces are keyed by Number, not by user.
						if (Workplaces.Any(y => y.Number == x.Number))
						{
							var workplace = Workplaces.Single(y => y.Number == x.Number);
							workplace.Update(x);
						}
						else
						{
							Workplaces.Add(x);
						}
						// MyWorkplace is recomputed after every workplace push, so it follows the
						// logged-in user's current workplace. It becomes null when no listed
						// workplace matches the user.
						MyWorkplace = Workplaces.FirstOrDefault(y => y.UserId == logonService.User?.Id);

					}
					catch (Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

            hub.On<System.Int32, System.Int32>("Push_WorkplaceStatus", (workplaceNumber, status) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// A status for an unknown workplace number is ignored.
						var workplace = Workplaces.SingleOrDefault(x => x.Number == workplaceNumber);
						if (workplace == null)
						{
							return;
						}
						workplace.Status = status;
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, System.Boolean, System.Boolean>("Push_WorkplaceDelete", (number, kick, connectionLost) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// This runs only when the removed workplace is this user's own. One toast
						// is shown per flag, so both show when both flags are set. MyWorkplace is
						// cleared before SessionClosed, so its handlers already see null. The
						// workplace is removed from the list in every case.
						if (MyWorkplace?.Number == number)
						{
							if (kick)
							{
								Client.Wpf.Helpers.Toast.Show("Du wurdest von der Sitzung ausgeschlossen.", "Sitzung verlassen", true);
							}
							if (connectionLost)
							{
								Client.Wpf.Helpers.Toast.Show("Die Verbindung zur Sitzung wurde zu lange unterbrochen.", "Sitzung verlassen", true);
							}
							MyWorkplace = null;
							SessionClosed?.Invoke(this, EventArgs.Empty);
						}
						Workplaces.Remove(Workplaces.FirstOrDefault(x => x.Number == number));
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, Shared.Models.UnitStatus, System.Boolean, System.Boolean, System.Boolean>("Push_UnitDetails", (unitId, status, noticeToMove, speakRequest, noticeToSpeak) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
                    try
                    {
                        // Pushes for units outside Vehicles are ignored.
                        if (Vehicles.All(y => y.Unit.Id != unitId))
                        {
                            return;
                        }
                        var vehicle = Vehicles.Single(y => y.Unit.Id == unitId);
                        vehicle.Status = status;
                        vehicle.NoticeToMove = noticeToMove;
                        vehicle.SpeakRequest = speakRequest;
                        vehicle.NoticeToSpeak = noticeToSpeak;

                        // Unfinished resources of this unit, in every operation, mirror the new
                        // status. Example: a push with speakRequest true shows SpeakRequest
                        // whatever its status; a later push with speakRequest false shows that
                        // push's status.
                        foreach (var operation in Operations.Where(x => x.Ressources.Any(y => y.Finished == false)))
                        {
                            foreach (var operationRessource in operation.Ressources.Where(x => x.UnitId == unitId && x.Finished == false))
                            {
                                operationRessource.UnitStatus = speakRequest ? Shared.Models.UnitStatus.SpeakRequest : status;
                            }
                        }

                        // Only units with GPS raise MapVehicleChanged; units without GPS never
                        // trigger it.
                        if (vehicle.Unit.HasGps)
                        {
                            MapVehicleChanged?.Invoke(this, EventArgs.Empty);
                        }

                        if (noticeToSpeak)
                        {
                            // Once a unit has its notice to speak, its pending speak-request
                            // notification is dropped. Only the first matching SpeakingRequest entry is
                            // removed. Remove(null) is a no-op when none exists.
                            Notifications.Remove(Notifications.FirstOrDefault(y => y.Category == Shared.Models.NotificationCateory.SpeakingRequest && y.UnitId == unitId));
                        }
                    }
                    catch (System.Exception exc)
                    {
                        logonService.HandleException(exc);
                    }
                });
			});

			hub.On<System.Int32[], System.Boolean>("Push_UnitInSuggestion", (unitIds, inSuggestion) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// Unknown unit ids are skipped; the ids after them are still updated.
						foreach (var unitId in unitIds)
						{
							if (Vehicles.All(y => y.Unit.Id != unitId))
							{
								continue;
							}
							var vehicle = Vehicles.Single(y => y.Unit.Id == unitId);
							vehicle.InSuggestion = inSuggestion;
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, System.Double[]>("Push_UnitPosition", (unitId, unitPosition) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
                    {
						if (Vehicles.All(y => y.Unit.Id != unitId))
						{
							return;
						}

						var vehicle = Vehicles.Single(y => y.Unit.Id == unitId);
                        // The pushed array replaces the position as it is, with no checks.
                        vehicle.Position = unitPosition;
						if (vehicle.Unit.HasGps)
						{
							MapVehicleChanged?.Invoke(this, EventArgs.Empty);
						}
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, System.Int32, System.DateTime?>("Push_UnitDispatchCounter", (unitId, dispatchCounter, lastDispatchOn) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						if (Vehicles.All(y => y.Unit.Id != unitId))
						{
							return;
						}
						var vehicle = Vehicles.Single(y => y.Unit.Id == unitId);
						// The counter and last dispatch time are taken from the push as they are;
						// lastDispatchOn may be null.
						vehicle.LastDispatchOn = lastDispatchOn;
						vehicle.DispatchCounter = dispatchCounter;
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On("Push_SessionDeleted", () =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					// Only raises SessionClosed. The collections and the hub stay as they are for
					// the subscriber to handle.
					SessionClosed?.Invoke(this, EventArgs.Empty);
				});
			});

			hub.On<Shared.Models.RadiogroupBroadcast>("Push_RadiogroupBroadcast", (x) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
                    {
						// Single throws for a broadcast to a radiogroup not in Radiogroups. The
						// exception lands in the catch, so RadiogroupBroadcastReceived is not
						// raised for it.
						var radiogroup = Radiogroups.Single(y => y.Id == x.RadiogroupId);
						// A broadcast with FromWorkplaceNumber set is shown as sent by the
						// command-center callsign. Otherwise it names the vehicle of FromUnitId,
						// or no one for a unit left out of Vehicles.
						radiogroup.LastBroadcastBy = x.FromWorkplaceNumber != null ? radiogroup.CommandcenterCallsign : Vehicles.SingleOrDefault(z => z.Unit.Id == x.FromUnitId)?.Unit.Callsign;

						RadiogroupBroadcastReceived?.Invoke(this, new RadiogroupBroadcastReceivedEventArgs { RadiogroupBroadcast = x });
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			hub.On<System.Int32, System.Boolean>("Push_RadiogroupBlock", (radiogroupId, isBlocked) =>
			{
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
					try
					{
						// A block flag for an unknown radiogroup is ignored.
						if (Radiogroups.All(y => y.Id != radiogroupId))
						{
							return;
						}
						var radiogroup = Radiogroups.Single(y => y.Id == radiogroupId);
						radiogroup.IsBlocked = isBlocked;
					}
					catch (System.Exception exc)
					{
						logonService.HandleException(exc);
					}
				});
			});

			// Only logs the cause. A closed hub goes back to Disconnected, which the watchkeeper
			// detects and restarts.
			hub.Closed += (exception) =>
		{
			if (exception != null)
			{
				Serilog.Log.Information("RealmService SessionHub: {Message}", exception.Message);
			}
			return System.Threading.Tasks.Task.CompletedTask;
		};

                await hub.StartAsync();

        }
        catch (Shared.Models.ClientError)
		{
			throw;
		}
		catch (System.Exception e)
		{
			// HandleException returns an exception, and it is thrown here, so the caller learns
			// that the setup or start failed. A ClientError is rethrown unchanged above.
			throw logonService.HandleException(e);
		}
	}

	/// <summary>
	/// Replaces the local state with a full snapshot from the realm API. Vehicles must already
	/// exist, so InitializeAsync runs first. Unlike the hub handlers, this changes the collections
	/// directly, without the dispatcher. Failures are rethrown as in StartRealmtimeSyncAsync.
	/// </summary>
	public async System.Threading.Tasks.Task SyncAsync()
	{
		try
		{
			var data = await Bridge.GameSyncGetAsync();
			Gametime = data.Gametime;
			Gamespeed = data.Gamespeed;
			ReduceMissionload = data.ReduceMissionload;
			// Workplaces are replaced, not merged, and MyWorkplace is recomputed from the new
			// instances.
			Workplaces.Clear();
			foreach (var x in data.Workplaces)
			{
				Workplaces.Add(x);
			}
			MyWorkplace = Workplaces.FirstOrDefault(y => y.UserId == logonService.User?.Id);

			IncomingCalls.Clear();
			foreach (var x in data.IncomingCalls)
			{
				IncomingCalls.Add(x);
			}
			// Only an accepted call connected to this workplace becomes active. MyWorkplace must
			// be non-null here because its Number is read; otherwise the exception goes through
			// HandleException and is rethrown.
			IncomingCallActive = IncomingCalls.FirstOrDefault(x => x.WorkplaceConnectedNumber == this.MyWorkplace.Number && x.State.Equals(Shared.Models.CallState.Accept));

			foreach (var unitdetail in data.Unitdetails)
			{
				// Vehicles must already be built by InitializeAsync. Unit details for a unit left
				// out of Vehicles are skipped.
				var vehicle = Vehicles.SingleOrDefault(x => x.Unit.Id == unitdetail.UnitId);
				if (vehicle == null)
				{
					continue;
				}
				vehicle.Status = unitdetail.Status;
				vehicle.NoticeToMove = unitdetail.NoticeToMove;
				vehicle.SpeakRequest = unitdetail.SpeakRequest;
				vehicle.InSuggestion = unitdetail.InSuggestion;
				vehicle.Position = unitdetail.Position;
			}

			// Vehicles were updated above, so the resource statuses copied below already carry the
			// snapshot's unit statuses.
			Operations.Clear();
			foreach (var x in data.Operations)
			{
				// Unfinished resources take the current status of their unit's vehicle; units
				// outside Vehicles get null. The Where skips null entries, which the next loop
				// removes.
				if (x.Ressources != null)
				{
					foreach (var operationRessource in x.Ressources.Where(x => x != null && x.Finished == false))
					{
						operationRessource.UnitStatus = Vehicles.SingleOrDefault(x => x.Unit.Id == operationRessource.UnitId)?.Status;
					}
				}
				if (x.Ressources != null)
				{
					// After RemoveAt, i steps back so the element that moved into slot i is
					// checked too. Example: [a, null, null, b] removes at index 1, checks index 1
					// again and removes again, then reaches b at index 1.
					for (var i = 0; i < x.Ressources.Count; i++)
					{
						if (x.Ressources[i] == null)
						{
							x.Ressources.RemoveAt(i);
							i--;
							Serilog.Log.Warning("Found 'null' item from operation ressources");
						}
					}
				}
				Operations.Add(x);
			}
		}
		catch (Shared.Models.ClientError)
		{
			throw;
		}
		catch (System.Exception e)
		{
			throw logonService.HandleException(e);
		}
	}

    /// <summary>
    /// Loads the session by the id from SetSessionId and points Bridge at the realm's /api with
    /// language and bearer headers. It throws if Session is already set, so it runs once per
    /// instance. The sorted game content and locations it returns can be passed back as the two
    /// cache arguments on a later call.
    /// </summary>
    public async System.Threading.Tasks.Task<(Shared.Models.GameContent gameContent, List<Shared.Models.Location> locations)> InitializeAsync(Shared.Models.GameContent gameContentFromCache = null, List<Shared.Models.Location> locationsFromCache = null)
    {
        if (Session != null)
        {
            throw new System.InvalidOperationException("RealmService is already initialized");
        }

        this.Session = await logonService.Bridge.SessionGetAsync(sessionId);
		Bridge.Initialize(this.Session.RealmIsSsl ? $"https://{this.Session.RealmHostname}/api" : $"http://{this.Session.RealmHostname}/api");
        Bridge.PatchHeader("Accept-Language", logonService.Language);
		Bridge.PatchHeader("Authorization", $"Bearer {logonService.BearerToken}");
		// Keeps the Authorization header in step when logonService reports a new value; Dispose
		// removes this subscription.
		logonService.AuthHeaderChanged += LogonService_AuthHeaderChanged;

		// The cache counts only when both arguments are given and the commandcenter has not
		// changed since. Example: cached ChangedOn 10:00 and session CommandcenterChangedOn 10:05
		// make it obsolete, so content is downloaded; equal times reuse the cache. Either argument
		// being null also forces a download.
		var isCacheObsolete = gameContentFromCache != null && locationsFromCache != null ? Session.CommandcenterChangedOn > gameContentFromCache.Commandcenter.ChangedOn : true;

        var gameContent = isCacheObsolete ? await Bridge.GameContentGetAsync() : gameContentFromCache;

		Keywords = gameContent.Keywords;
		Commandcenter = gameContent.Commandcenter;
		Statuspages = gameContent.Statuspages;
		Radiogroups = gameContent.Radiogroups;
		PhoneBookEntries = gameContent.PhoneBookEntries;
		
		if (isCacheObsolete)
		{
			// Fresh locations are the POIs of the game content, followed by the commandcenter's
			// address locations from the logon bridge.
			Locations = new List<Shared.Models.Location>();
			foreach (var x in gameContent.Pois)
			{
				Locations.Add(new Shared.Models.Location(x));
			}
			Locations.AddRange(await logonService.Bridge.CommandcenterAddressLocationGetAsync(Commandcenter.Id));
		}
		else
		{
			Locations = locationsFromCache;
		}

		Vehicles = new List<Client.Wpf.Models.Vehicle>();
		foreach (var unit in gameContent.Units)
		{
			// Units whose home POI is not among the locations are left out of Vehicles. Pushes and
			// sync data for them find no vehicle: their details are skipped, and their resources
			// and broadcasts get no status or callsign.
			if (Locations.Any(x => x.Poi?.Id == unit.PoiId))
			{
				// Single throws if two locations share this POI id, and that aborts
				// InitializeAsync.
				Vehicles.Add(new Client.Wpf.Models.Vehicle { Unit = unit, UnitHomePoi = Locations.Single(x => x.Poi?.Id == unit.PoiId).Poi });
			}
		}

		// Sorting runs only on freshly downloaded content. Cached content is returned already
		// sorted, because this method returns the sorted lists for caching, in the game content
		// too.
		if (isCacheObsolete)
		{
			Statuspages = gameContent.Statuspages = Statuspages.OrderBy(s => s.SortNumber).ThenBy(s => s.Name).ToList();
			foreach (var statuspage in Statuspages)
			{
				// Units are ordered by Group, then by the callsign form the page displays. A unit
				// with no vehicle gets a null key and sorts first within its group. Other display
				// options keep the server order.
				statuspage.Units = statuspage.DisplayOption switch
				{
					Shared.Models.StatuspageDisplayOption.CallSignShort => new ObservableCollection<Shared.Models.StatuspageUnit>(statuspage.Units.OrderBy(x => x.Group).ThenBy(x => Vehicles.FirstOrDefault(y => y.Unit.Id == x.UnitId)?.Unit.CallsignShort)),
					Shared.Models.StatuspageDisplayOption.CallSignVerbal => new ObservableCollection<Shared.Models.StatuspageUnit>(statuspage.Units.OrderBy(x => x.Group).ThenBy(x => Vehicles.FirstOrDefault(y => y.Unit.Id == x.UnitId)?.Unit.CallsignVerbal)),
					Shared.Models.StatuspageDisplayOption.CallSign => new ObservableCollection<Shared.Models.StatuspageUnit>(statuspage.Units.OrderBy(x => x.Group).ThenBy(x => Vehicles.FirstOrDefault(y => y.Unit.Id == x.UnitId)?.Unit.Callsign)),
					_ => statuspage.Units,
				};
			}

			// Locations without an Address get null keys and sort ahead of those with one.
			Locations = Locations.OrderBy(l => l.Address?.CommuneName).ThenBy(l => l.Address?.CityName).ThenBy(l => l.Address?.DistrictName).ThenBy(l => l.Address?.Street).ToList();

			Keywords = gameContent.Keywords = Keywords.OrderBy(k => k.Name).ToList();
		}

		return (gameContent, Locations);
	}

    /// <summary>
    /// Raises AddToSuggestionRequested for its subscribers; a null vehicle does nothing.
    /// </summary>
    public void AddToSuggestion(Client.Wpf.Models.Vehicle vehicle)
    {
        if (vehicle == null)
        {
            return;
        }

        AddToSuggestionRequested?.Invoke(this, new AddToSuggestionRequestedEventArgs { Vehicle = vehicle });
    }
    public void SetScope(Microsoft.Extensions.DependencyInjection.IServiceScope scope)
    {
        Scope = scope;
    }
	public void SetSessionId(System.Int32 id)
	{
		sessionId = id;
	}
    
	/// <summary>
	/// A null location is ignored; otherwise the request goes to the ShowOnMapRequested
	/// subscribers.
	/// </summary>
	public void ShowOnMap(MapControl.Location location)
	{
		if (location == null)
		{
			return;
		}

		ShowOnMapRequested?.Invoke(this, new ShowOnMapRequestedEventArgs { Location = location });
	}
    public void ShowOperation(Shared.Models.Operation operation)
    {
        if (operation == null)
        {
            return;
        }

        ShowOperationRequested?.Invoke(this, new ShowOperationRequestedEventArgs { Operation = operation });
    }
    /// <summary>
    /// Raises ShowOperationRequested once for every operation that has an unfinished resource of
    /// this vehicle's unit. A unit in two operations raises it twice; a unit in none raises
    /// nothing.
    /// </summary>
    public void ShowOperation(Client.Wpf.Models.Vehicle vehicle)
    {
        if (vehicle == null)
        {
            return;
        }

        foreach (var operation in Operations)
        {
            if (operation.Ressources.Any(operationRessource => operationRessource.Finished == false && operationRessource.UnitId == vehicle.Unit.Id))
            {
                ShowOperationRequested?.Invoke(this, new ShowOperationRequestedEventArgs { Operation = operation });
            }
        }
    }

	/// <summary>
	/// Maps a key gesture string to its event. obj must be a string because it is cast; gestures
	/// not listed are ignored.
	/// </summary>
	public void HotkeyHandler(System.Object obj)
	{
		if (obj == null)
        {
            return;
        }

		switch ((System.String)obj)
		{
			case "E":
				this.OperationNewHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+Shift+E":
				this.OperationNewWithLocationHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+S":
				this.OperationSaveHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+Delete":
				this.OperationCloseHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+Backspace":
				this.OperationClearHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+V":
				this.OperationSuggestHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+Shift+V":
				this.OperationUpgradeHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+R":
				this.OperationResourcesHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+Shift+R":
				this.OperationClearSuggestionHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "Control+D":
				this.OperationDispatchHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F1":
				this.OperationMaskCallerHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F2":
				this.OperationMaskPickupOnHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F3":
				this.OperationMaskLocationHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F4":
				this.OperationMaskEventHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F5":
				this.OperationMaskPatientHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F7":
				this.PhoneAcceptFirstHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F8":
				this.PhoneAcceptSelectedHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F9":
				this.PhoneHangupHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F10":
				this.PhoneHoldHotkey?.Invoke(this, EventArgs.Empty);
				break;
			case "F11":
				this.WorkplaceDndHotkey?.Invoke(this, EventArgs.Empty);
				break;
		}
	}

	/// <summary>
	/// Runs every 60 s. Its work is done on the dispatcher, because it changes bound collections.
	/// </summary>
	private void TmClear_DoWork(System.Object state)
	{
		Application.Current.Dispatcher.BeginInvoke(() =>
		{
			try
			{
				// Keeps indices 0 to 50, the 51 newest messages. Example: with 60 entries, indices
				// 59 down to 51 are removed, leaving 51.
				if (DispatchMessages.Count > 50)
				{
					for (var i = DispatchMessages.Count - 1; i > 50; i--)
					{
						DispatchMessages.RemoveAt(i);
					}
				}
				if (Notifications.Count > 0)
				{
					// Entries count as older than 10 minutes by game time (Gametime), not
					// wall-clock time. The loop walks backwards so that removals do not shift
					// indices still to be visited.
					for (var i = Notifications.Count - 1; i >= 0; i--)
					{
						if ((Gametime - Notifications[i].CreatedOn).TotalMinutes >= 10)
						{
							Notifications.RemoveAt(i);
                        }
					}
				}
			}
			catch (System.Exception exc)
			{
				logonService.HandleException(exc);
			}
		});
	}

	/// <summary>
	/// Copies the new header value as it is, so e.Value must already hold the full header with its
	/// scheme, as InitializeAsync builds it with "Bearer ".
	/// </summary>
	private void LogonService_AuthHeaderChanged(object sender, Shared.Services.LogonService.AuthHeaderChangedEventArgs e)
	{
		Bridge.PatchHeader("Authorization", e.Value);
	}

	/// <summary>
	/// Advances game time once per wall-clock second by a step chosen from Gamespeed: 2 gives 8 s,
	/// 3 gives 16 s, 4 gives 32 s, 5 gives 64 s, and any other non-zero value 1 s. Speed 0 freezes
	/// the clock until a push or a sync sets a new time or speed.
	/// </summary>
	private void TmClock_DoWork(System.Object state)
	{
		// This runs on a thread-pool timer, so it reads and writes Gametime through the UI
		// dispatcher, as the hub handlers do.
		if (Gamespeed != 0)
		{
			Application.Current.Dispatcher.BeginInvoke(() => Gametime = Gamespeed switch
			{
				2 => Gametime.AddSeconds(8),
				3 => Gametime.AddSeconds(16),
				4 => Gametime.AddSeconds(32),
				5 => Gametime.AddSeconds(64),
				_ => Gametime.AddSeconds(1),
			});
		}
	}

	private bool firstConnection = true;


	/// <summary>
	/// Each run first restarts a disconnected hub. Then, in the finally block, it compares the hub
	/// state with IsDisconnected and reports any change. Any state other than Connected, including
	/// Connecting and Reconnecting, counts as disconnected.
	/// </summary>
	private async void TmHubWatchkeeper_DoWork(System.Object state)
	{
		try
		{
			try
			{
				if (hub != null)
				{
					if (hub.State == HubConnectionState.Disconnected)
					{
						await hub.StartAsync();
					}
				}
			}
			catch (System.Exception x)
			{
				logonService.HandleException(x);
			}
		}
		finally
		{
			if (hub != null)
			{
				try
				{
					bool isDisconnected = hub.State != HubConnectionState.Connected;
					if (IsDisconnected != isDisconnected)
					{
						ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs { IsDisconnected = isDisconnected });

						// firstConnection skips WorkplacePostAsync on the initial connect.
						// Example: the first connect (true to false) only raises the event; after
						// a drop and a reconnect, WorkplacePostAsync runs too. The first change is
						// always a connect, because IsDisconnected starts true.
						if (!isDisconnected && !this.firstConnection)
						{
							await Bridge.WorkplacePostAsync();
						}
						firstConnection = false;
						// Set only after the post succeeds. A failing WorkplacePostAsync leaves
						// IsDisconnected unchanged, so the next run raises the event again and
						// retries the post.
						IsDisconnected = isDisconnected;
					}
				}
				catch (System.Exception exc)
				{
					logonService.HandleException(exc);
				}
			}
		}
		// The watchkeeper timer is one-shot (infinite period). It re-arms itself only after its
		// async work has finished. This stops overlapping StartAsync attempts when a reconnect
		// takes longer than the 1 s interval. A service disposed meanwhile leaves it stopped.
		try
		{
			tmHubWatchkeeper.Change(System.TimeSpan.FromSeconds(1), System.Threading.Timeout.InfiniteTimeSpan);
		}
		catch (System.ObjectDisposedException)
		{
		}
	}

	/// <summary>
	/// Runs every 10 s once the hub exists and posts a workplace ping. The listed error codes end
	/// the session locally: SessionClosed is raised and a toast is shown, synchronously on the
	/// dispatcher. Other ClientError codes are ignored; other exceptions go to HandleException.
	/// </summary>
	private async void TmPing_DoWork(System.Object state)
	{
		if (hub == null)
		{
			return;
		}
		try
		{
			await Bridge.WorkplacePingPostAsync();
		}
		catch (Shared.Models.ClientError e)
		{
			if (e.Code == Shared.Models.Errorcode.MyWorkplaceNotFound || e.Code == Shared.Models.Errorcode.OperationVersionTooOld || e.Code == Shared.Models.Errorcode.OperationCannotBeLocked || e.Code == Shared.Models.Errorcode.SessionLocked || e.Code == Shared.Models.Errorcode.RadiogroupOwnerOnly || e.Code == Shared.Models.Errorcode.RescueOnly)
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					SessionClosed?.Invoke(this, EventArgs.Empty);
					Client.Wpf.Helpers.Toast.Show("Sitzung wurde beendet.", "Information", false);
				});
			}
		}
		catch (Exception exc)
		{
			logonService.HandleException(exc);
		}
	}
	#endregion

	#region eventargs

	public class RadiogroupBroadcastReceivedEventArgs : EventArgs
	{
		#region properties

		public Shared.Models.RadiogroupBroadcast RadiogroupBroadcast { get; init; }
		#endregion
	}

	public class ConnectionStateChangedEventArgs : EventArgs

	{
		#region properties

		public Boolean IsDisconnected { get; init; }
		#endregion
	}

	public class ShowOperationRequestedEventArgs : EventArgs
	{
		#region properties

		public Shared.Models.Operation Operation { get; init; }
		#endregion
	}

	public class OutgoingCallReceivedEventArgs : EventArgs
	{
		#region properties

		public Shared.Models.OutgoingCall OutgoingCall { get; init; }
		#endregion
	}

	public class ShowOnMapRequestedEventArgs : EventArgs
	{
		#region properties

		public MapControl.Location Location { get; init; }
		#endregion
	}

	public class AddToSuggestionRequestedEventArgs : EventArgs
	{
		#region properties

		public Client.Wpf.Models.Vehicle Vehicle { get; init; }
		#endregion
	}

	#endregion

	#region delegates

	public delegate void AddToSuggestionRequestedEventHandler(System.Object sender, AddToSuggestionRequestedEventArgs e);

	public delegate void ConnectionStateChangedEventHandler(System.Object sender, ConnectionStateChangedEventArgs e);

	/// <summary>
	/// Shared by all hotkey events. They carry no data; HotkeyHandler only decides which one fires.
	/// </summary>
	public delegate void HotkeyEventHandler(System.Object sender, System.EventArgs e);

	public delegate void MapVehicleChangedEventHandler(System.Object sender, EventArgs e);

	public delegate void RadiogroupBroadcastReceivedEventHandler(System.Object sender, RadiogroupBroadcastReceivedEventArgs e);

	public delegate void SessionClosedEventHandler(System.Object sender, System.EventArgs e);

	public delegate void ShowOnMapRequestedEventHandler(System.Object sender, ShowOnMapRequestedEventArgs e);

	public delegate void ShowOperationRequestedEventHandler(System.Object sender, ShowOperationRequestedEventArgs e);
	#endregion
}
