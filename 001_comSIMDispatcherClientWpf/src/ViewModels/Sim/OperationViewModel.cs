/*
 * Holds the state and actions behind a screen for editing one operation at a time, chosen from
 * RealmService's shared Operations. It mirrors the six keywords of the selected operation into
 * InputKeyword text properties. It also keeps a local list of suggested resources that it fills
 * from SuggestionService and reports to the session hub as units enter or leave it. Actions arrive
 * in two ways: as DelegateCommands bound in the view, or as hotkey events raised by RealmService;
 * both reach the same handlers, which mostly send changes to the server through
 * RealmService.Bridge. Each handler shows a ClientError's message as a toast; any other exception
 * is passed through LogonService.HandleException first. Selecting another operation clears the
 * suggestion and rewires a keyword subscription, so a keyword edit runs the suggestion again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.Windows.Sim;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;
using GARVAZA.Shared.Extensions;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim
{
    public class OperationViewModel : BaseViewModel, IDisposable
    {
        private readonly IGeoService geoService;
        private readonly SoundService soundService;
        private readonly SuggestionService suggestionService;
        /// <summary>
        /// Watches the keyword properties of the currently selected operation only; it is replaced
        /// each time SelectedOperation changes.
        /// </summary>
        private IDisposable? subscription;
        /// <summary>
        /// Subscription to RealmService.IncomingCallActive; Dispose releases it before the events
        /// are unhooked.
        /// </summary>
        private readonly IDisposable incomingCallSubscription;

        /// <summary>
        /// The suggestion and geo services come from the realm service's scope rather than from the
        /// parameters, and the null-forgiving operator means no null check is made on them.
        /// </summary>
        public OperationViewModel(RealmService realmService, LogonService logonService, SoundService soundService)
        {
            RealmService = realmService;
            LogonService = logonService;
            this.soundService = soundService;
            suggestionService = realmService.Scope.ServiceProvider.GetService<SuggestionService>()!;
            geoService = realmService.Scope.ServiceProvider.GetService<IGeoService>()!;

            // Hotkeys
            RealmService.OperationNewHotkey += RealmServiceOnOperationNewHotkey;
            RealmService.OperationNewWithLocationHotkey += RealmServiceOnOperationNewWithLocationHotkey;
            RealmService.OperationSaveHotkey += RealmServiceOnOperationSaveHotkey;
            RealmService.OperationCloseHotkey += RealmServiceOnOperationCloseHotkey;
            RealmService.OperationClearHotkey += RealmServiceOnOperationClearHotkey;
            RealmService.OperationSuggestHotkey += RealmServiceOnOperationSuggestHotkey;
            RealmService.OperationUpgradeHotkey += RealmServiceOnOperationUpgradeHotkey;
            RealmService.OperationResourcesHotkey += RealmServiceOnOperationResourcesHotkey;
            RealmService.OperationClearSuggestionHotkey += RealmServiceOnOperationClearSuggestionHotkey;
            RealmService.OperationDispatchHotkey += RealmServiceOnOperationDispatchHotkey;
            RealmService.OperationMaskCallerHotkey += RealmServiceOnOperationMaskCallerHotkey;
            RealmService.OperationMaskPickupOnHotkey += RealmServiceOnOperationMaskPickupOnHotkey;
            RealmService.OperationMaskLocationHotkey += RealmServiceOnOperationMaskLocationHotkey;
            RealmService.OperationMaskEventHotkey += RealmServiceOnOperationMaskEventHotkey;
            RealmService.OperationMaskPatientHotkey += RealmServiceOnOperationMaskPatientHotkey;

            // These two events let RealmService select an operation here, or add one vehicle to
            // the current suggestion.
            RealmService.ShowOperationRequested += RealmService_ShowOperationRequested;
            RealmService.AddToSuggestionRequested += RealmService_AddToSuggestionRequested;

            RealmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;

            // Commands
            CommandSuggest = new DelegateCommand<object>(Suggest, CanExecute);
            CommandAddRmvPatient = new DelegateCommand<object>(AddRmvPatient, CanExecute);
            CommandNew = new DelegateCommand<object>(New, CanExecute);
            CommandSave = new DelegateCommand<object>(Save, CanExecute);
            CommandDispatch = new DelegateCommand<object>(Dispatch, CanExecute);
            CommandClear = new DelegateCommand<object>(Clear, CanExecute);
            CommandLock = new DelegateCommand<object>(Lock, CanExecute);
            CommandUpgrade = new DelegateCommand<object>(Upgrade, CanExecute);
            CommandGisLocation = new DelegateCommand<object>(GisLocation, CanExecute);
            CommandGisDestination = new DelegateCommand<object>(GisDestination, CanExecute);
            CommandAddDocumentation = new DelegateCommand<object>(AddDocumentation, CanExecute);
            CommandAddRessources = new DelegateCommand<object>(AddRessources, CanExecute);
            CommandClearSuggestion = new DelegateCommand<object>(ClearSuggestion, CanExecute);
            CommandAbortAll = new DelegateCommand<object>(AbortAll, CanExecute);
            CommandDispatchRetryAll = new DelegateCommand<object>(RetryDispatchAll, CanExecute);
            CommandShowMission = new DelegateCommand<object>(ShowMission, CanExecute);
            // This command does not call a handler of this class; it passes its parameter straight
            // to RealmService.HotkeyHandler.
            HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
            CommandDialBack = new DelegateCommand<object>(DialBack, CanExecute);


            // Subscribe to changes

            this.WhenAnyValue(vm => vm.SelectedOperation)
              .Subscribe(selectedOperation =>
              {
                  // The previous operation's keyword subscription is disposed first, so edits to
                  // an operation that is no longer selected cannot reach KeywordChanged.
                  subscription?.Dispose();
                  // SelectedOperationChanged is async void, so it returns at its first await, and
                  // the keyword subscription below is set up while the suggestion may still be
                  // clearing.
                  SelectedOperationChanged(selectedOperation);

                  // WhenAnyValue emits the current six keywords as soon as it is subscribed, and
                  // again whenever any one of them changes. The handler then calls KeywordChanged
                  // once for every keyword that is not null, not just for the one that changed.
                  // For example, with Keyword1 and Keyword3 set, editing Keyword3 calls
                  // KeywordChanged twice, and each call starts SuggestAsync.
                  subscription = selectedOperation?.WhenAnyValue(x => x.Keyword1, x => x.Keyword2, x => x.Keyword3, x => x.Keyword4, x => x.Keyword5, x => x.Keyword6)
                      .Subscribe((changedValues) =>
                      {
                          if (changedValues.Item1 != null)
                          {
                              KeywordChanged(changedValues.Item1);
                          }

                          if (changedValues.Item2 != null)
                          {
                              KeywordChanged(changedValues.Item2);
                          }

                          if (changedValues.Item3 != null)
                          {
                              KeywordChanged(changedValues.Item3);
                          }

                          if (changedValues.Item4 != null)
                          {
                              KeywordChanged(changedValues.Item4);
                          }

                          if (changedValues.Item5 != null)
                          {
                              KeywordChanged(changedValues.Item5);
                          }

                          if (changedValues.Item6 != null)
                          {
                              KeywordChanged(changedValues.Item6);
                          }
                      });
              });

            // ReactiveUI emits the current IncomingCallActive value on subscription, so an already
            // active call is applied as soon as the view model is built.
            incomingCallSubscription = realmService.WhenAnyValue(x => x.IncomingCallActive)
                .Subscribe(ActiveIncomingCallChanged);
        }

        /// <summary>
        /// The units proposed for the next dispatch. AddToSuggestionAsync adds to it,
        /// ClearSuggestionAsync and RemoveSuggestedRessourceAsync take from it, and DispatchAsync
        /// sends the unit ids it holds.
        /// </summary>
        public ObservableCollection<SuggestedRessource> SuggestedRessources { get; init; } = new ObservableCollection<SuggestedRessource>();

        /// <summary>
        /// Mirrors RealmService.IncomingCallActive; New takes the caller number and the participant
        /// location from it.
        /// </summary>
        [Reactive] public IncomingCall? ActiveIncomingCall { get; set; }

        /// <summary>
        /// Text shown for each keyword slot. SelectedOperationChanged and KeywordChanged refill it
        /// from the operation's keyword names, and Clear sets it to an empty string.
        /// </summary>
        [Reactive] public string? InputKeyword1 { get; set; }
        [Reactive] public string? InputKeyword2 { get; set; }
        [Reactive] public string? InputKeyword3 { get; set; }
        [Reactive] public string? InputKeyword4 { get; set; }
        [Reactive] public string? InputKeyword5 { get; set; }
        [Reactive] public string? InputKeyword6 { get; set; }

        public ICommand CommandAbortAll { get; init; }
        public ICommand CommandAddDocumentation { get; init; }
        public ICommand CommandAddRessources { get; init; }
        public ICommand CommandAddRmvPatient { get; init; }
        public ICommand CommandClear { get; init; }
        public ICommand CommandClearSuggestion { get; init; }
        public ICommand CommandDispatch { get; init; }
        public ICommand CommandDispatchRetryAll { get; init; }
        public ICommand CommandGisDestination { get; init; }
        public ICommand CommandGisLocation { get; init; }
        public ICommand HotkeyCommand { get; init; }
        public ICommand CommandLock { get; init; }
        public ICommand CommandNew { get; init; }
        public ICommand CommandSave { get; init; }
        public ICommand CommandShowMission { get; init; }
        public ICommand CommandDialBack { get; init; }
        public ICommand CommandSuggest { get; init; }
        public ICommand CommandUpgrade { get; init; }
        /// <summary>
        /// Text of the documentation popup; AddDocumentation posts it when called with "Send".
        /// </summary>
        [Reactive] public string? DocumentationText { get; set; }

        /// <summary>
        /// F1–F5 name the OperationWindow field that gets the keyboard focus.
        /// </summary>
        public event EventHandler<string>? FocusRequested;

        /// <summary>
        /// These pass-throughs return RealmService's own lists, so the view and every other user of
        /// RealmService see the same instances.
        /// </summary>
        public List<Keyword> Keywords => RealmService.Keywords;
        public List<Location> Locations => RealmService.Locations;
        public LogonService LogonService { get; }
        public ObservableCollection<Operation> Operations => RealmService.Operations;
        public RealmService RealmService { get; }


        [Reactive] public Operation? SelectedOperation { get; set; }
        [Reactive] public Patient? SelectedPatient { get; set; }
        [Reactive] public SuggestedRessource? SelectedSuggestedRessource { get; set; }
        [Reactive] public bool ShowDocumentationPopup { get; set; }

        /// <summary>
        /// These are worked out on every read from Commandcenter.KeywordsPerOperation, and no
        /// change notification is raised for them here. A value of 4 makes ShowKeyword3 and
        /// ShowKeyword4 true, and ShowKeyword5, ShowKeyword6 and ShowOnlyOneKeyword false.
        /// </summary>
        public bool ShowKeyword3 => RealmService.Commandcenter.KeywordsPerOperation >= 3;
        public bool ShowKeyword4 => RealmService.Commandcenter.KeywordsPerOperation >= 4;
        public bool ShowKeyword5 => RealmService.Commandcenter.KeywordsPerOperation >= 5;
        public bool ShowKeyword6 => RealmService.Commandcenter.KeywordsPerOperation >= 6;
        public bool ShowOnlyOneKeyword => RealmService.Commandcenter.KeywordsPerOperation == 1;
        public List<Vehicle> Vehicles => RealmService.Vehicles;

        /// <summary>
        /// Undoes the constructor's wiring. Setting SelectedOperation to null still reaches the
        /// SelectedOperation subscriber, whose subscription is not disposed here. That runs
        /// SelectedOperationChanged(null), which clears any suggestion and tells the hub its units
        /// were released.
        /// </summary>
        public void Dispose()
        {
            incomingCallSubscription.Dispose();
            RealmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
            SelectedOperation = null;
            SelectedPatient = null;
            ActiveIncomingCall = null;
            RealmService.ShowOperationRequested -= RealmService_ShowOperationRequested;
            RealmService.AddToSuggestionRequested -= RealmService_AddToSuggestionRequested;
            RealmService.OperationNewHotkey -= RealmServiceOnOperationNewHotkey;
            RealmService.OperationNewWithLocationHotkey -= RealmServiceOnOperationNewWithLocationHotkey;
            RealmService.OperationSaveHotkey -= RealmServiceOnOperationSaveHotkey;
            RealmService.OperationCloseHotkey -= RealmServiceOnOperationCloseHotkey;
            RealmService.OperationClearHotkey -= RealmServiceOnOperationClearHotkey;
            RealmService.OperationSuggestHotkey -= RealmServiceOnOperationSuggestHotkey;
            RealmService.OperationUpgradeHotkey -= RealmServiceOnOperationUpgradeHotkey;
            RealmService.OperationResourcesHotkey -= RealmServiceOnOperationResourcesHotkey;
            RealmService.OperationClearSuggestionHotkey -= RealmServiceOnOperationClearSuggestionHotkey;
            RealmService.OperationDispatchHotkey -= RealmServiceOnOperationDispatchHotkey;
            RealmService.OperationMaskCallerHotkey -= RealmServiceOnOperationMaskCallerHotkey;
            RealmService.OperationMaskPickupOnHotkey -= RealmServiceOnOperationMaskPickupOnHotkey;
            RealmService.OperationMaskLocationHotkey -= RealmServiceOnOperationMaskLocationHotkey;
            RealmService.OperationMaskEventHotkey -= RealmServiceOnOperationMaskEventHotkey;
            RealmService.OperationMaskPatientHotkey -= RealmServiceOnOperationMaskPatientHotkey;
        }

        /// <summary>
        /// Does nothing when the selected operation has no caller number or only whitespace.
        /// </summary>
        private void DialBack(object obj)
        {
            if (string.IsNullOrWhiteSpace(SelectedOperation?.CallerNumber))
            {
                return;
            }

            // The returned task is discarded, so the command returns at once and does not wait for
            // the dial request or its outcome.
            _ = RealmService.Bridge.OutgoingCallDialPostAsync(SelectedOperation.CallerNumber!);
        }


        /// <summary>
        /// Posts text as a message on the selected operation and does nothing when none is
        /// selected. Errors are shown as toasts here, so callers continue after a failed post.
        /// </summary>
        public async Task AddDocumentationAsync(string text)
        {
            if (SelectedOperation == null)
            {
                return;
            }


            try
            {
                await RealmService.Bridge.OperationMessagePostAsync(SelectedOperation.Id, text);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Adds the given resources to the local list, skipping any unit already in it and any
        /// vehicle whose InSuggestion flag is set; the latter also gets an information toast.
        /// Example: the list holds units 1 and 2, and the input holds 2, 3 and 4 with 4 flagged.
        /// Unit 2 is skipped silently, unit 3 is added, and unit 4 is skipped with a toast. The hub
        /// is then told about the unit ids of the collection as passed in, once, when it is not
        /// empty.
        /// </summary>
        public async Task AddToSuggestionAsync(IReadOnlyCollection<SuggestedRessource> addSuggestedRessources)
        {
            try
            {
                // Where is lazy, so the All check runs against the list as it grows. If the same
                // unit appears twice in the input, only its first entry is added; on an empty
                // list, every entry passes this check.
                foreach (var suggestedRessource in addSuggestedRessources.Where(y => SuggestedRessources.All(x => x.Vehicle.Unit.Id != y.Vehicle.Unit.Id)))
                {
                    if (suggestedRessource.Vehicle.InSuggestion)
                    {
                        Toast.Show($"{suggestedRessource.Vehicle.Unit} kann nicht mehr zum Vorschlag hinzugefügt werden, da sich die Ressource nun in einem anderen Vorschlag befindet.", "Information");
                        continue;
                    }

                    SuggestedRessources.Add(suggestedRessource);
                }

                if (addSuggestedRessources.Count > 0)
                {
                    await RealmService.SessionHubNotifyAboutUnitsInSuggestionAsync(addSuggestedRessources.Select(x => x.Vehicle.Unit.Id).ToArray(), true);
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Runs a unit action chosen from a context menu. An action starting with "FMS" is split by
        /// GetAfter: "J", "E" and "C" call the speak-prompt patch, the abort and the repeat
        /// dispatch. Any other text that parses as an integer is cast directly to UnitStatus and
        /// patched. "Reset" resets the unit, and any other action does nothing.
        /// </summary>
        public async Task ContextMenuClickAsync(OperationRessource operationRessource, string action)
        {
            try
            {
                if (action.StartsWith("FMS"))
                {
                    var status = action.GetAfter("FMS");
                    if (status.Equals("J"))
                    {
                        await RealmService.Bridge.StatusSpeakpromptPatchAsync(operationRessource.UnitId);
                        return;
                    }

                    if (status.Equals("E"))
                    {
                        await RealmService.Bridge.UnitAbortPostAsync(operationRessource.UnitId);
                        return;
                    }

                    if (status.Equals("C"))
                    {
                        await RealmService.Bridge.UnitRepeatDispatchPostAsync(operationRessource.UnitId);
                        return;
                    }

                    if (int.TryParse(status, out var i))
                    {
                        await RealmService.Bridge.StatusPatchAsync(operationRessource.UnitId, (UnitStatus)i);
                        return;
                    }
                }
                else if (action == "Reset")
                {
                    await RealmService.Bridge.UnitResetPostAsync(operationRessource.UnitId);
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                // Unlike the other handlers, this one shows no toast for exceptions other than
                // ClientError; they only go through HandleException.
                LogonService.HandleException(e);
            }
        }

        /// <summary>
        /// The hub is told first, and the entry leaves the list only if that call succeeds; a
        /// failed call leaves it in the suggestion.
        /// </summary>
        public async Task RemoveSuggestedRessourceAsync(SuggestedRessource suggestedRessource)
        {
            try
            {
                await RealmService.SessionHubNotifyAboutUnitsInSuggestionAsync([suggestedRessource.Vehicle.Unit.Id], false);
                SuggestedRessources.Remove(suggestedRessource);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Refills all six InputKeyword values from the operation, whichever keyword triggered the
        /// call. It stops when no operation is selected or the operation is AllOut, Closed or
        /// Dispatched. Otherwise it may raise Urgent and then runs a new suggestion; SuggestAsync
        /// catches its own errors, so this async void method does not throw.
        /// </summary>
        public async void KeywordChanged(Keyword keyword)
        {
            InputKeyword1 = SelectedOperation?.Keyword1?.Name;
            InputKeyword2 = SelectedOperation?.Keyword2?.Name;
            InputKeyword3 = SelectedOperation?.Keyword3?.Name;
            InputKeyword4 = SelectedOperation?.Keyword4?.Name;
            InputKeyword5 = SelectedOperation?.Keyword5?.Name;
            InputKeyword6 = SelectedOperation?.Keyword6?.Name;

            if (SelectedOperation == null || SelectedOperation.State is OperationState.AllOut or OperationState.Closed or OperationState.Dispatched)
            {
                return;
            }

            // Urgent can only be switched on here. An operation that is not urgent takes the
            // keyword's flag, but a later non-urgent keyword does not reset an urgent one.
            if (!SelectedOperation.Urgent)
            {
                SelectedOperation.Urgent = keyword.Urgent;
            }

            await SuggestAsync();
        }

        /// <summary>
        /// The five mask hotkeys only raise FocusRequested, each with its own control name; the
        /// focus change itself is left to whoever handles the event.
        /// </summary>
        private void RealmServiceOnOperationMaskPatientHotkey(object? sender, EventArgs e)
        {
            FocusRequested?.Invoke(this, "TextBoxPatient");
        }

        private void RealmServiceOnOperationMaskEventHotkey(object? sender, EventArgs e)
        {
            FocusRequested?.Invoke(this, "TextBoxText");
        }

        private void RealmServiceOnOperationMaskLocationHotkey(object? sender, EventArgs e)
        {
            FocusRequested?.Invoke(this, "LocationOperation");
        }

        private void RealmServiceOnOperationMaskPickupOnHotkey(object? sender, EventArgs e)
        {
            FocusRequested?.Invoke(this, "MaskedEditPickupOn");
        }

        private void RealmServiceOnOperationMaskCallerHotkey(object? sender, EventArgs e)
        {
            FocusRequested?.Invoke(this, "TextBoxCaller");
        }

        /// <summary>
        /// The remaining hotkey handlers call the same methods as the bound commands. They pass
        /// null as the parameter, except for the new-with-location hotkey.
        /// </summary>
        private void RealmServiceOnOperationDispatchHotkey(object? sender, EventArgs e)
        {
            Dispatch(null);
        }

        private void RealmServiceOnOperationClearSuggestionHotkey(object? sender, EventArgs e)
        {
            ClearSuggestion(null);
        }

        private void RealmServiceOnOperationResourcesHotkey(object? sender, EventArgs e)
        {
            AddRessources(null);
        }

        private void RealmServiceOnOperationUpgradeHotkey(object? sender, EventArgs e)
        {
            Upgrade(null);
        }

        private void RealmServiceOnOperationSuggestHotkey(object? sender, EventArgs? e)
        {
            Suggest(null);
        }

        private void RealmServiceOnOperationClearHotkey(object? sender, EventArgs e)
        {
            Clear(null);
        }

        private void RealmServiceOnOperationCloseHotkey(object? sender, EventArgs e)
        {
            Lock(null);
        }

        private void RealmServiceOnOperationSaveHotkey(object? sender, EventArgs e)
        {
            Save(null);
        }

        private void RealmServiceOnOperationNewWithLocationHotkey(object? sender, EventArgs e)
        {
            New("LocationFromCaller");
        }

        private void RealmServiceOnOperationNewHotkey(object? sender, EventArgs e)
        {
            // Passing null makes both string comparisons in New false, so it creates the operation
            // without a location.
            New(null);
        }

        /// <summary>
        /// Releases every suggested unit: it clears the local InSuggestion flags, tells the hub,
        /// and then empties the list. An empty list returns before any hub call. If the hub call
        /// throws, the flags are already false but the list keeps its entries.
        /// </summary>
        private async Task ClearSuggestionAsync()
        {
            try
            {
                var unitIds = SuggestedRessources.Select(x => x.Vehicle.Unit.Id).ToArray();

                if (unitIds.Length < 1)
                {
                    return;
                }

                foreach (var vehicle in RealmService.Vehicles.Where(x => unitIds.Contains(x.Unit.Id)))
                {
                    vehicle.InSuggestion = false;
                }

                await RealmService.SessionHubNotifyAboutUnitsInSuggestionAsync(unitIds, false);
                SuggestedRessources.Clear();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        private async Task DispatchAsync()
        {
            // IsProcessing keeps a second dispatch from starting while one is still awaiting the
            // server; the finally block always resets it.
            if (IsProcessing)
            {
                return;
            }

            // A dispatch needs a selected operation and at least one suggested unit.
            if (SelectedOperation == null || SuggestedRessources == null || SuggestedRessources.Count < 1)
            {
                return;
            }

            try
            {
                IsProcessing = true;

                // Sends the selected operation's id with the unit ids from the suggestion and the
                // workplace user's short name. If this call throws, the suggestion stays in place
                // and no sound is played.
                await RealmService.Bridge.OperationDispatchPostAsync(SelectedOperation.Id, SuggestedRessources.Select(x => x.Vehicle.Unit.Id).ToList(), RealmService.MyWorkplace.UserShortname);
                // After a successful dispatch, clearing the suggestion also tells the hub that the
                // units are no longer held in it.
                await ClearSuggestionAsync();

                soundService.Dispatch();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
            finally
            {
                IsProcessing = false;
            }
        }

        /// <summary>
        /// Writes the new pickup time into the operation and then sends the whole operation through
        /// SaveAsync; null clears the time.
        /// </summary>
        public async Task ChangePickupOnAsync(DateTime? pickupOn)
        {
            if (SelectedOperation == null)
            {
                return;
            }

            SelectedOperation.PickupOn = pickupOn;
            await SaveAsync();
        }

        /// <summary>
        /// Patches the whole selected operation object. Errors end here as toasts, so callers such
        /// as Dispatch and Lock go on to their next step even after a failed save.
        /// </summary>
        private async Task SaveAsync()
        {
            if (SelectedOperation == null)
            {
                return;
            }

            try
            {
                await RealmService.Bridge.OperationPatchAsync(SelectedOperation);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        private async Task SuggestAsync()
        {
            // A suggestion needs a location with either an address or a POI set. For example, a
            // location with only a POI set passes, while one with neither set, or no location at
            // all, returns.
            if (SelectedOperation?.Location == null || (SelectedOperation.Location.IsNoAddressSet && SelectedOperation.Location.IsNoPoiSet))
            {
                return;
            }

            try
            {
                // The old suggestion is released first, so the fetched resources replace it
                // instead of adding to it.
                await ClearSuggestionAsync();
                var ressources = await suggestionService.GetAsync(SelectedOperation);
                await AddToSuggestionAsync(ressources);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Aborts every resource of the operation that is not finished, one after another. The
        /// first failure stops the loop, and aborts already sent stay in effect.
        /// </summary>
        private async void AbortAll(object? obj)
        {
            if (SelectedOperation == null)
            {
                return;
            }

            try
            {
                foreach (var ressource in SelectedOperation.Ressources)
                {
                    if (ressource.Finished)
                    {
                        continue;
                    }

                    await RealmService.Bridge.UnitAbortPostAsync(ressource.UnitId);
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// An ended call (null) only clears ActiveIncomingCall.
        /// </summary>
        private async void ActiveIncomingCallChanged(IncomingCall? incomingCall)
        {
            ActiveIncomingCall = incomingCall;
            // An operation is created automatically only for a fresh call on the emergency line.
            // Calls taken back from hold do not create one, and neither does a command centre that
            // has the option switched off.
            if (incomingCall is { Line: IncomingCallLine.Emergency } && !incomingCall.WasOnHold && !RealmService.Commandcenter.Options.Contains(CommandcenterOption.IsCreateOperationOnCallAcceptDisabled))
            {
                // The current operation is saved before a new one is created and selected, so its
                // edits are sent first.
                await SaveAsync();
                CommandNew.Execute("LocationFromCaller");
            }
        }

        /// <summary>
        /// The parameter "Send" posts DocumentationText and closes the popup; any other parameter
        /// toggles the popup. AddDocumentationAsync catches its own errors, so the text is cleared
        /// even when the post failed.
        /// </summary>
        private async void AddDocumentation(object? obj)
        {
            try
            {
                if ((string?)obj == "Send")
                {
                    await AddDocumentationAsync(DocumentationText!);
                    DocumentationText = "";
                    ShowDocumentationPopup = false;
                }
                else
                {
                    ShowDocumentationPopup = !ShowDocumentationPopup;
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Opens the resources window only when the operation has a location. The window comes from
        /// the realm scope and gets this view model through SetSender before it is shown.
        /// </summary>
        private void AddRessources(object? obj)
        {
            if (SelectedOperation?.Location == null)
            {
                return;
            }

            try
            {
                var resourcesScreen = RealmService.Scope.ServiceProvider.GetService<RessourcesWindow>();
                if (resourcesScreen == null)
                {
                    return;
                }

                resourcesScreen.SetSender(this);
                resourcesScreen.Show();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Edits the patient list only in memory; nothing reaches the server until the operation is
        /// saved. A missing list is created first.
        /// </summary>
        private void AddRmvPatient(object? obj)
        {
            if (SelectedOperation == null)
            {
                return;
            }

            try
            {
                SelectedOperation.Patients ??= [];
                // "Remove" with a selected patient asks for confirmation and then selects the
                // first remaining patient, or null. Any other parameter, or "Remove" with no
                // patient selected, adds a patient with last name "Neu" and selects it.
                if (((string)obj!).Equals("Remove") && SelectedPatient != null)
                {
                    if (!Dialog.ShowYesNo($"Patient \"{SelectedPatient}\" entfernen", "Die Patientendaten werden aus dem Einsatz gelöscht und können nicht wiederhergestellt werden."))
                    {
                        return;
                    }

                    SelectedOperation.Patients.Remove(SelectedPatient);
                    SelectedPatient = SelectedOperation.Patients.FirstOrDefault();
                    return;
                }

                var newPatient = new Patient
                {
                    Lastname = "Neu"
                };
                SelectedOperation.Patients.Add(newPatient);
                SelectedPatient = newPatient;
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        private async void Clear(object? obj)
        {
            // Only an operation in state Created can be cleared. Any operation that has progressed
            // further keeps its data.
            if (SelectedOperation == null || SelectedOperation.State != OperationState.Created)
            {
                return;
            }

            SelectedOperation.CallerName = "";
            SelectedOperation.CallerNumber = "";
            SelectedOperation.PickupOn = null;
            // Location is cleared before the keywords. While the keywords are nulled one by one,
            // the keyword subscription still calls KeywordChanged for those left, and without a
            // location each of those SuggestAsync calls returns early.
            SelectedOperation.Location = null;
            SelectedOperation.Keyword1 = null;
            SelectedOperation.Keyword2 = null;
            SelectedOperation.Keyword3 = null;
            SelectedOperation.Keyword4 = null;
            SelectedOperation.Keyword5 = null;
            SelectedOperation.Keyword6 = null;
            SelectedOperation.Text = "";
            // Urgent is reset after the keywords, so any flag that KeywordChanged copied while
            // they were being cleared is overwritten. Clear sends nothing to the server itself.
            SelectedOperation.Urgent = false;
            // The keyword subscription skips null keywords, so clearing them does not refresh
            // these text values; they are set here directly.
            InputKeyword1 = "";
            InputKeyword2 = "";
            InputKeyword3 = "";
            InputKeyword4 = "";
            InputKeyword5 = "";
            InputKeyword6 = "";
            // The server may send no list at all, so a null list is left as it is.
            SelectedOperation.Patients?.Clear();
            SelectedOperation.Tasks?.Clear();
            await ClearSuggestionAsync();
        }


        private async void ClearSuggestion(object? obj)
        {
            await ClearSuggestionAsync();
        }

        /// <summary>
        /// Saves first, so the server has the current data before the dispatch. Because SaveAsync
        /// catches its own errors, DispatchAsync runs even if the save failed.
        /// </summary>
        private async void Dispatch(object? obj)
        {
            try
            {
                await SaveAsync();
                await DispatchAsync();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Geocodes the selected patient's destination with the command centre's search format. It
        /// moves the map only when both coordinates were found.
        /// </summary>
        private async void GisDestination(object? obj)
        {
            if (SelectedPatient?.Destination == null)
            {
                return;
            }

            try
            {
                await SelectedPatient.Destination.FindBestCordsAsync(geoService, RealmService.Commandcenter.CustomGeocodingSearchFormat);
                if (SelectedPatient.Destination is { Lat: not null, Lng: not null })
                {
                    RealmService.ShowOnMap(new(SelectedPatient.Destination.Lat.Value, SelectedPatient.Destination.Lng.Value));
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Unlike GisDestination, this uses only the coordinates already stored and does nothing
        /// when either one is missing.
        /// </summary>
        private void GisLocation(object? obj)
        {
            if (SelectedOperation?.Location == null)
            {
                return;
            }

            try
            {
                if (SelectedOperation.Location is { Lat: not null, Lng: not null })
                {
                    RealmService.ShowOnMap(new(SelectedOperation.Location.Lat.Value, SelectedOperation.Location.Lng.Value));
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Geocodes the operation's location after it was edited. It moves the map only when both
        /// coordinates are known and the operation is not Dispatched, Closed or AllOut. For
        /// example, a closed operation's location is still geocoded, but the map stays where it is.
        /// </summary>
        public async void LocationChanged()
        {
            try
            {
                if (SelectedOperation?.Location == null)
                {
                    return;
                }

                await SelectedOperation.Location.FindBestCordsAsync(geoService, RealmService.Commandcenter.CustomGeocodingSearchFormat);

                bool show = SelectedOperation.Location is { Lat: not null, Lng: not null };

                if (show)
                {
                    bool isDispatchedOrFinished = SelectedOperation.State is OperationState.Dispatched or OperationState.Closed or OperationState.AllOut;

                    if (isDispatchedOrFinished)
                    {
                        show = false;
                    }
                }

                if (show)
                {
                    RealmService.ShowOnMap(new(SelectedOperation.Location.Lat!.Value, SelectedOperation.Location.Lng!.Value));
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Saves and then posts the close. The close is sent even when the save failed, since
        /// SaveAsync catches its own errors.
        /// </summary>
        private async void Lock(object? obj)
        {
            try
            {
                if (SelectedOperation == null)
                {
                    return;
                }

                await SaveAsync();
                await RealmService.Bridge.OperationClosePostAsync(SelectedOperation.Id);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Creates an operation. "LocationFromCaller" takes the location from the active call, and
        /// "LocationFromCurrent" copies the location and caller number of the selected operation;
        /// otherwise no location is sent.
        /// </summary>
        private async void New(object? obj)
        {
            try
            {
                // The hotkeys pass null, and a null string makes both flags false.
                var withLocationFromCaller = (string)obj! == "LocationFromCaller";
                var withLocationFromCurrent = (string)obj! == "LocationFromCurrent";
                Location? location = null;
                var callerNumber = ActiveIncomingCall?.CallerNumber;

                if (withLocationFromCaller)
                {
                    // The call's location is used only when the command centre option for its kind
                    // is on. There are three kinds: a POI shown as caller number, a POI that is
                    // not shown that way, or no POI at all. The extended property pattern requires
                    // Poi to be non-null in the first two cases. For example, a location without a
                    // POI and without the address option leaves location null.
                    if (ActiveIncomingCall?.ParticipantLocation is { Poi.ShowObjectNameAsCallerNumber: true } && RealmService.Commandcenter.Options.Contains(CommandcenterOption.OperationLocationFromCallKnownPoi))
                    {
                        location = ActiveIncomingCall?.ParticipantLocation;
                    }
                    else if (ActiveIncomingCall?.ParticipantLocation is { Poi.ShowObjectNameAsCallerNumber: false } && RealmService.Commandcenter.Options.Contains(CommandcenterOption.OperationLocationFromCallUnknownPoi))
                    {
                        location = ActiveIncomingCall?.ParticipantLocation;
                    }
                    else if (ActiveIncomingCall?.ParticipantLocation is { Poi: null } && RealmService.Commandcenter.Options.Contains(CommandcenterOption.OperationLocationFromCallAddress))
                    {
                        location = ActiveIncomingCall?.ParticipantLocation;
                    }
                }
                else if (withLocationFromCurrent)
                {
                    location = SelectedOperation?.Location;
                    callerNumber = SelectedOperation?.CallerNumber;
                }

                if (location != null)
                {
                    // With a location, the id returned by either post is stored in
                    // LastCreatedOperationId before the operation is looked up.
                    RealmService.LastCreatedOperationId = await RealmService.Bridge.OperationWithLocationPostAsync(RealmService.MyWorkplace.UserShortname, location, callerNumber);
                }
                else
                {
                    RealmService.LastCreatedOperationId = await RealmService.Bridge.OperationPostAsync(RealmService.MyWorkplace.UserShortname, callerNumber);
                }

                // The new operation reaches Operations through the realm service, not from this
                // call. The delay gives it time to arrive; if it has not arrived yet,
                // ShowOperation gets null, and the realm service shows it when it arrives.
                await Task.Delay(300);
                RealmService.ShowOperation(RealmService.Operations.FirstOrDefault(x => x.Id == RealmService.LastCreatedOperationId));
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Builds a single suggestion entry for the requested vehicle through
        /// SuggestionService.Get. It needs a location, and a null result only shows an information
        /// toast.
        /// </summary>
        private async void RealmService_AddToSuggestionRequested(object? sender, RealmService.AddToSuggestionRequestedEventArgs e)
        {
            if (SelectedOperation?.Location == null)
            {
                return;
            }

            var result = SuggestionService.Get(SelectedOperation, e.Vehicle);
            if (result != null)
            {
                await AddToSuggestionAsync([result]);
            }
            else
            {
                Toast.Show($"{e.Vehicle} kann nicht dem Vorschlag hinzugefügt werden.", "Information");
            }
        }

        private void RealmService_ShowOperationRequested(object? sender, RealmService.ShowOperationRequestedEventArgs e)
        {
            // Setting SelectedOperation runs the same chain as a selection made in the view: the
            // suggestion is cleared and the keyword subscription is rewired.
            SelectedOperation = e.Operation;
        }

        /// <summary>
        /// Repeats the dispatch for every resource that is not finished, in order; a failure stops
        /// the remaining repeats.
        /// </summary>
        private async void RetryDispatchAll(object? obj)
        {
            if (SelectedOperation == null)
            {
                return;
            }

            try
            {
                foreach (var ressource in SelectedOperation.Ressources)
                {
                    if (ressource.Finished)
                    {
                        continue;
                    }

                    await RealmService.Bridge.UnitRepeatDispatchPostAsync(ressource.UnitId);
                }
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// SaveAsync already handles its own errors; these catches cover only what escapes it.
        /// </summary>
        private async void Save(object? obj)
        {
            try
            {
                await SaveAsync();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Runs for every selection, including null. It releases the previous suggestion, refills
        /// the keyword texts, selects the first patient or none, closes the documentation popup,
        /// and geocodes a location whose accuracy was never set.
        /// </summary>
        private async void SelectedOperationChanged(Operation? operation)
        {
            await ClearSuggestionAsync();

            InputKeyword1 = operation?.Keyword1?.Name;
            InputKeyword2 = operation?.Keyword2?.Name;
            InputKeyword3 = operation?.Keyword3?.Name;
            InputKeyword4 = operation?.Keyword4?.Name;
            InputKeyword5 = operation?.Keyword5?.Name;
            InputKeyword6 = operation?.Keyword6?.Name;
            SelectedPatient = operation?.Patients?.Count > 0 ? operation.Patients.First() : null;

            ShowDocumentationPopup = false;

            // With no operation or no location, the comparison yields false, so the dereference
            // below runs only when the location exists.
            if (operation?.Location?.Accuracy == LocationAccuracy.NotSet)
            {
                await operation.Location.FindBestCordsAsync(geoService, RealmService.Commandcenter.CustomGeocodingSearchFormat);
            }
        }

        private void ShowMission(object? obj)
        {
        }

        private async void Suggest(object? obj)
        {
            try
            {
                await SuggestAsync();
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }

        /// <summary>
        /// Like SuggestAsync, but it only requires a location object, skips the address and POI
        /// check, and passes true as the second argument to GetAsync.
        /// </summary>
        private async void Upgrade(object? obj)
        {
            if (SelectedOperation?.Location == null)
            {
                return;
            }

            try
            {
                await ClearSuggestionAsync();
                var ressources = await suggestionService.GetAsync(SelectedOperation!, true);
                await AddToSuggestionAsync(ressources);
            }
            catch (ClientError e)
            {
                Toast.Show(e.Message, "Fehler", true);
            }
            catch (Exception e)
            {
                var error = LogonService.HandleException(e);
                Toast.Show(error.Message, "Fehler", true);
            }
        }
    }
}
