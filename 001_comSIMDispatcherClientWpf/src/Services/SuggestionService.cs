/*
 * Builds ranked lists of vehicles to suggest for an operation, using the vehicles, command-center
 * options, areas and bridge that RealmService exposes. Each candidate gets a start coordinate,
 * either its GPS position or its home POI, and a distance to the operation location. Dispatch
 * options can force that distance to int.MinValue or int.MaxValue, and every list is sorted by
 * distance, then last dispatch time, then short callsign. GetAsync then works through the
 * operation's keywords. For each one it first adds the units of matching, available dispatch
 * groups, sometimes after asking the user in a task dialog, and then fills the remaining amounts
 * and equipment on a copy of the keyword through IsUnitGoodChoice, which counts that copy down.
 * Errors are shown as toasts, and GetAsync then returns null.
 */
using com.SIMDispatcher.Client.Wpf.Extensions;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVAZA.Shared.Extensions;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.Services
{
    /// <summary>
    /// Holds no state beyond the two injected services, so the result of each call depends only on
    /// the current content of realmService and the operation passed in.
    /// </summary>
    public class SuggestionService
    {
        /// <summary>
        /// Used only to turn unexpected exceptions into a ClientError whose message is shown as a
        /// toast.
        /// </summary>
        private readonly LogonService logonService;
        /// <summary>
        /// Source of the vehicle list, the command-center options and areas, and the Bridge used to
        /// post operation messages.
        /// </summary>
        private readonly RealmService realmService;
        public SuggestionService(LogonService logonService, RealmService realmService)
        {
            this.logonService = logonService;
            this.realmService = realmService;
        }

        /// <summary>
        /// Builds a plain distance-ranked list without keyword or dispatch-group handling and
        /// without the OnDutyAlongWay bonus that GetAsync applies. Returns an empty list, never
        /// null, when the operation has no usable location.
        /// </summary>
        public List<SuggestedRessource> GetForBrowser(Operation operation)
        {
            List<SuggestedRessource> suggestedRessources = new List<SuggestedRessource>();
            // A Lat or Lng of exactly 0 counts as "no location". A null Lat compares unequal to 0,
            // so it passes here and is instead caught by the null check in the default distance
            // branch.
            if (operation.Location == null || (operation.Location.Lat == 0 || operation.Location.Lng == 0))
            {
                return suggestedRessources;
            }


            // Skips vehicles that are off duty, already moving or at a scene, on notice to move,
            // or already in a suggestion. Unlike GetAsync, ArrivedAtDestination is never filtered
            // out here.
            foreach (Vehicle vehicle in realmService.Vehicles.Where(vehicle => (vehicle.Status != UnitStatus.NotOnDuty
                                                                                && vehicle.Status != UnitStatus.OnTheWay
                                                                                && vehicle.Status != UnitStatus.OnScene
                                                                                && vehicle.Status != UnitStatus.DriveToDestination
                                                                                && !vehicle.NoticeToMove
                                                                                && !vehicle.InSuggestion)))
            {
                // Start coordinates come from GPS only when the unit has GPS and Position holds
                // exactly two values. A null Position makes Position?.Length null, which is not
                // equal to 2, so the home POI is used instead.
                var suggestedRessource = new SuggestedRessource()
                {
                    Vehicle = vehicle,
                    CordsStart = (vehicle.Unit.HasGps && vehicle.Position?.Length == 2) ? new double[] { vehicle.Position[0], vehicle.Position[1] } : new double[] { vehicle.UnitHomePoi.Lat, vehicle.UnitHomePoi.Lng }
                };
                // The dispatch option decides the sort key. After the ascending sort, MinDistance
                // units always come first and MaxDistance units always come last, whatever their
                // real distance.
                switch (vehicle.Unit.DispatchOption)
                {
                    case UnitDispatchOption.MinDistance:
                        suggestedRessource.DistanceMeters = int.MinValue;
                        break;

                    case UnitDispatchOption.MaxDistance:
                        suggestedRessource.DistanceMeters = int.MaxValue;
                        break;

                    default:
                        // When either operation coordinate is null, DistanceMeters is left at
                        // whatever SuggestedRessource initialises it to.
                        if (operation.Location.Lat != null && operation.Location.Lng != null)
                        {
                            suggestedRessource.DistanceMeters = new Coordinates(suggestedRessource.CordsStart[0], suggestedRessource.CordsStart[1]).DistanceTo(new Coordinates((double)operation.Location.Lat, (double)operation.Location.Lng), Coordinates.UnitOfLength.Meters);
                        }
                        break;
                }
                suggestedRessources.Add(suggestedRessource);
            }

            // Ties on distance, such as two MinDistance units that both hold int.MinValue, are
            // broken by the earliest LastDispatchOn and then by CallsignShort.
            suggestedRessources = suggestedRessources.OrderBy(ressource => ressource.DistanceMeters).ThenBy(ressource => ressource.Vehicle.LastDispatchOn).ThenBy(ressource => ressource.Vehicle.Unit.CallsignShort).ToList();

            return suggestedRessources;
        }



        /// <summary>
        /// Static single-vehicle variant of the same rules as GetForBrowser. It returns null
        /// instead of skipping when the vehicle is excluded by status, notice to move or an
        /// existing suggestion. Unlike the list methods, it does not check whether
        /// operation.Location is null or zero before using it in the default branch.
        /// </summary>
        public static SuggestedRessource Get(Operation operation, Vehicle vehicle)
        {
            switch (vehicle.Status)
            {
                case UnitStatus.NotOnDuty:
                case UnitStatus.OnTheWay:
                case UnitStatus.OnScene:
                case UnitStatus.DriveToDestination:
                    return null;
            }

            if (vehicle.NoticeToMove || vehicle.InSuggestion)
            {
                return null;
            }

            var suggestedRessource = new SuggestedRessource()
            {
                Vehicle = vehicle,
                CordsStart = (vehicle.Unit.HasGps && vehicle.Position?.Length == 2) ? new double[] { vehicle.Position[0], vehicle.Position[1] } : new double[] { vehicle.UnitHomePoi.Lat, vehicle.UnitHomePoi.Lng }
            };
            // Same distance rules as GetForBrowser: MinDistance and MaxDistance pin the value to
            // the extremes, and other options measure the real distance from CordsStart.
            switch (vehicle.Unit.DispatchOption)
            {
                case UnitDispatchOption.MinDistance:
                    suggestedRessource.DistanceMeters = int.MinValue;
                    break;

                case UnitDispatchOption.MaxDistance:
                    suggestedRessource.DistanceMeters = int.MaxValue;
                    break;

                default:
                    if (operation.Location.Lat != null && operation.Location.Lng != null)
                    {
                        suggestedRessource.DistanceMeters = new Coordinates(suggestedRessource.CordsStart[0], suggestedRessource.CordsStart[1]).DistanceTo(new Coordinates((double)operation.Location.Lat, (double)operation.Location.Lng), Coordinates.UnitOfLength.Meters);
                    }
                    break;
            }
            return suggestedRessource;
        }

        /// <summary>
        /// Returns an empty list when the location is unusable, and null only when an exception is
        /// caught and shown as a toast. With upgrade set, every non-zero amount on each keyword
        /// copy is raised by one and the required equipment list is doubled before units are
        /// chosen, so more units get suggested.
        /// </summary>
        public async Task<List<SuggestedRessource>?> GetAsync(Operation operation, bool upgrade = false)
        {
            try
            {
                List<SuggestedRessource> suggestedRessourcesFinal = new();
                List<SuggestedRessource> suggestedRessourcesAll = new();

                // Same "no location" rule as GetForBrowser: a coordinate of exactly 0 ends the
                // call with an empty list.
                if (operation.Location == null || (operation.Location.Lat == 0 || operation.Location.Lng == 0))
                {
                    return suggestedRessourcesFinal;
                }

                // Same filter as GetForBrowser, plus a rule for ArrivedAtDestination: those
                // vehicles are kept only when the command center has the
                // UnitsWillBeSuggestedInStatus8 option.
                foreach (Vehicle vehicle in realmService.Vehicles.Where(vehicle 
                                                                        => vehicle.Status != UnitStatus.NotOnDuty
                                                                        && vehicle.Status != UnitStatus.OnTheWay
                                                                        && vehicle.Status != UnitStatus.OnScene
                                                                        && vehicle.Status != UnitStatus.DriveToDestination
                                                                        && !vehicle.NoticeToMove
                                                                        && !vehicle.InSuggestion
                                                                        && (realmService.Commandcenter.Options.Contains(CommandcenterOption.UnitsWillBeSuggestedInStatus8) || vehicle.Status != UnitStatus.ArrivedAtDestination)
                                                  ))
                {
                    var suggestedRessource = new SuggestedRessource()
                    {
                        Vehicle = vehicle,
                        CordsStart = (vehicle.Unit.HasGps && vehicle.Position?.Length == 2) ? new double[] { vehicle.Position[0], vehicle.Position[1] } : new double[] { vehicle.UnitHomePoi.Lat, vehicle.UnitHomePoi.Lng }
                    };
                    switch (vehicle.Unit.DispatchOption)
                    {
                        case UnitDispatchOption.MinDistance:
                            suggestedRessource.DistanceMeters = int.MinValue;
                            break;

                        case UnitDispatchOption.MaxDistance:
                            suggestedRessource.DistanceMeters = int.MaxValue;
                            break;

                        default:
                            if (operation.Location.Lat != null && operation.Location.Lng != null)
                            {
                                suggestedRessource.DistanceMeters = new Coordinates(suggestedRessource.CordsStart[0], suggestedRessource.CordsStart[1]).DistanceTo(new Coordinates((double)operation.Location.Lat, (double)operation.Location.Lng), Coordinates.UnitOfLength.Meters);
                            }

                            if (vehicle.Status == UnitStatus.OnDutyAlongWay)
                            {
                                // A unit in OnDutyAlongWay status gets 700 m taken off its
                                // distance so it ranks ahead of units slightly closer, but only
                                // when the distance exceeds 700 m: 2500 becomes 1800, while 600
                                // stays 600 and never turns negative.
                                suggestedRessource.DistanceMeters -= suggestedRessource.DistanceMeters > 700 ? 700 : 0;
                            }

                            break;
                    }
                    suggestedRessourcesAll.Add(suggestedRessource);
                }

                // This sorted list is the pool for every later step. Both the dispatch-group step
                // and the keyword step walk it in this order, so nearer units are always added to
                // the final list first.
                suggestedRessourcesAll = suggestedRessourcesAll.OrderBy(ressource => ressource.DistanceMeters).ThenBy(ressource => ressource.Vehicle.LastDispatchOn).ThenBy(ressource => ressource.Vehicle.Unit.CallsignShort).ToList();

                // The area is looked up once and shared by all keywords. When it is null, the
                // dispatch-group step is skipped for every keyword.
                CommandcenterArea? area = FindArea(realmService, operation);

                // suggestedRessourcesFinal accumulates across keywords. Units picked for an
                // earlier keyword are counted against the requirements of each later keyword, and
                // later keywords can make ignoreEquipment true.
                foreach (Keyword keywordOriginal in operation.Keywords)
                {
                    if (keywordOriginal == null)
                    {
                        continue;
                    }

                    // Dispatch-group matching runs only when both the keyword and the area list
                    // groups. Otherwise this keyword goes straight to the amount and equipment
                    // matching below.
                    if (!string.IsNullOrWhiteSpace(keywordOriginal.DispatchGroups) && area != null && !string.IsNullOrWhiteSpace(area.DispatchGroups))
                    {
                        // Both lists are comma separated with spaces removed, so "A, B" and "A,B"
                        // give the same entries.
                        var dispatchGroupsKeyword = keywordOriginal.DispatchGroups.Replace(" ", "").Split(',');
                        var dispatchGroupsArea = area!.DispatchGroups.Replace(" ", "").Split(',');
                        List<string> matchedDispatchGroups = new List<string>();
                        foreach (var dispatchGroup in dispatchGroupsKeyword)
                        {
                            // A keyword group containing '*' is a prefix pattern: every '*' is
                            // removed and area groups are matched with StartsWith. For example,
                            // "RTW*" matches the area groups "RTW1" and "RTW2".
                            if (dispatchGroup.Contains('*'))
                            {
                                foreach (var dispatchGroupArea in dispatchGroupsArea)
                                {
                                    if (dispatchGroupArea.StartsWith(dispatchGroup.Replace("*", "")))
                                    {
                                        // Groups already matched and groups whose availability
                                        // state is 0 are passed over. The search then moves to the
                                        // next area group, so a later group with the same prefix
                                        // can still be matched. The break below stops after the
                                        // first group that is added.
                                        if (matchedDispatchGroups.Contains(dispatchGroupArea) || GetDispatchGroupAvailableState(realmService, dispatchGroupArea) == 0)
                                        {
                                            continue;
                                        }

                                        matchedDispatchGroups.Add(dispatchGroupArea);
                                        break;
                                    }

                                    // Area groups written in parentheses list alternatives
                                    // separated by ';'. With the parentheses removed,
                                    // "(RTW1;RTW2)" is tested against the prefix and then splits
                                    // into the alternatives RTW1 and RTW2.
                                    if (dispatchGroupArea.Replace("(", "").StartsWith(dispatchGroup.Replace("*", "")))
                                    {
                                        string[] dispatchGroupAlternatives = dispatchGroupArea.Replace("(", "").Replace(")", "").Split(';');
                                        if (dispatchGroupAlternatives.Length >= 1)
                                        {
                                            // ToDictionary throws on duplicate keys. An entry that
                                            // lists the same alternative twice therefore ends in
                                            // the outer catch, and GetAsync returns null.
                                            var dispatchGroupStates = dispatchGroupAlternatives.ToDictionary(alternativeDispatchGroup => alternativeDispatchGroup, alternativeDispatchGroup => GetDispatchGroupAvailableState(realmService!, alternativeDispatchGroup));
                                            // Alternatives with state 0 are never offered. The
                                            // remaining ones are tried in the order they appear in
                                            // the entry.
                                            foreach (var availableAlternative in dispatchGroupStates.Where(availableAlternative => availableAlternative.Value != 0))
                                            {
                                                if (matchedDispatchGroups.Contains(availableAlternative.Key))
                                                {
                                                    continue;
                                                }

                                                // State 2 means every unit of that alternative is
                                                // ready. It is taken without asking, and no further
                                                // alternatives are looked at.
                                                if (availableAlternative.Value == 2)
                                                {
                                                    AddToMatchedDispatchGroupsFromAlternative(matchedDispatchGroups, availableAlternative.Key);
                                                    break;
                                                }
                                                // State 1 means only some units are ready, so the
                                                // user decides in a modal task dialog, and the loop
                                                // waits for that answer.
                                                if (availableAlternative.Value == 1)
                                                {

                                                    using TaskDialog dialog = new()
                                                    {
                                                        WindowTitle = "Vorschlag",
                                                        MainInstruction = $"Die Einheit \"{availableAlternative.Key}\" ist nicht vollständig verfügbar",
                                                        Content = $"Sollen die noch verfügbaren Ressourcen von \"{availableAlternative.Key}\" im Vorschlag behalten werden (Zusammenführen) oder sollen diese ignoriert werden (Überspringen)?",
                                                        FooterIcon = (TaskDialogIcon)0xFFFF
                                                    };
                                                    TaskDialogButton cancelButton = new()
                                                    {
                                                        Text = "Zusammenführen",
                                                    };
                                                    TaskDialogButton okButton = new()
                                                    {
                                                        Text = "Überspringen"
                                                    };
                                                    dialog.Buttons.Add(cancelButton);
                                                    dialog.Buttons.Add(okButton);
                                                    // In both dialog branches the loop continues, so
                                                    // "Zusammenführen" (cancelButton) can add several
                                                    // partial alternatives. "Überspringen" (okButton),
                                                    // or closing the dialog, adds nothing.
                                                    TaskDialogButton button = dialog.ShowDialog();

                                                    if (button == okButton)
                                                    {
                                                        continue;
                                                    }
                                                    else if (button == cancelButton)
                                                    {
                                                        AddToMatchedDispatchGroupsFromAlternative(matchedDispatchGroups, availableAlternative.Key);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without '*', the keyword group must equal an area group exactly,
                                // ignoring case. The alternatives check below compares the keyword
                                // group itself as a prefix.
                                foreach (var dispatchGroupArea in dispatchGroupsArea)
                                {
                                    // Same skip rule as the wildcard branch: a group that is
                                    // already matched or has state 0 lets the search move on to
                                    // the next area group.
                                    if (dispatchGroupArea.Equals(dispatchGroup, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (matchedDispatchGroups.Contains(dispatchGroupArea) || GetDispatchGroupAvailableState(realmService, dispatchGroupArea) == 0)
                                        {
                                            continue;
                                        }

                                        matchedDispatchGroups.Add(dispatchGroupArea);
                                        break;
                                    }

                                    // Parenthesised alternatives are handled exactly as in the
                                    // wildcard branch. This check is reached only when the exact
                                    // comparison above did not match.
                                    if (dispatchGroupArea.Replace("(", "").StartsWith(dispatchGroup.Replace("*", "")))
                                    {
                                        string[] dispatchGroupAlternatives = dispatchGroupArea.Replace("(", "").Replace(")", "").Split(';');
                                        if (dispatchGroupAlternatives.Length >= 1)
                                        {
                                            // Availability is computed for every alternative
                                            // before any choice is made, so each alternative costs
                                            // a full pass over realmService.Vehicles.
                                            var dispatchGroupStates = dispatchGroupAlternatives.ToDictionary(alternativeDispatchGroup => alternativeDispatchGroup, alternativeDispatchGroup => GetDispatchGroupAvailableState(realmService!, alternativeDispatchGroup));
                                            foreach (var availableAlternative in dispatchGroupStates.Where(availableAlternative => availableAlternative.Value != 0))
                                            {
                                                if (matchedDispatchGroups.Contains(availableAlternative.Key))
                                                {
                                                    continue;
                                                }

                                                // A fully available alternative is taken and ends
                                                // the search. A partly available one is decided
                                                // through the dialog, and the search goes on either
                                                // way.
                                                if (availableAlternative.Value == 2)
                                                {
                                                    AddToMatchedDispatchGroupsFromAlternative(matchedDispatchGroups, availableAlternative.Key);
                                                    break;
                                                }
                                                else if (availableAlternative.Value == 1)
                                                {
                                                    using TaskDialog dialog = new()
                                                    {
                                                        WindowTitle = "Vorschlag",
                                                        MainInstruction = $"Die Einheit \"{availableAlternative.Key}\" ist nicht vollständig verfügbar",
                                                        Content = $"Sollen die noch verfügbaren Ressourcen von \"{availableAlternative.Key}\" im Vorschlag behalten werden (Zusammenführen) oder sollen diese ignoriert werden (Überspringen)?",
                                                        FooterIcon = (TaskDialogIcon)0xFFFF
                                                    };
                                                    TaskDialogButton cancelButton = new()
                                                    {
                                                        Text = "Zusammenführen",
                                                    };
                                                    TaskDialogButton okButton = new()
                                                    {
                                                        Text = "Überspringen"
                                                    };
                                                    dialog.Buttons.Add(cancelButton);
                                                    dialog.Buttons.Add(okButton);
                                                    // As in the wildcard branch, the cancelButton
                                                    // labelled "Zusammenführen" keeps the partial
                                                    // alternative, and okButton skips it.
                                                    TaskDialogButton button = dialog.ShowDialog();

                                                    if (button == okButton)
                                                    {
                                                        continue;
                                                    }
                                                    else if (button == cancelButton)
                                                    {
                                                        AddToMatchedDispatchGroupsFromAlternative(matchedDispatchGroups, availableAlternative.Key);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Each matched group is announced on the operation and its units are added
                        // before any amount or equipment matching. Dispatch-group units therefore
                        // come first in the final list, in distance order.
                        foreach (string matchedDispatchGroup in matchedDispatchGroups)
                        {
                            try
                            {
                              // A failed post is reported as a toast and does not stop the loop,
                              // so the group's units are still added.
                              await realmService.Bridge.OperationMessagePostAsync(operation.Id, $"Zutreffende AAO \"{matchedDispatchGroup}\" im Vorschlag");
                            }
                            catch (ClientError clientError)
                            {
                                Toast.Show($"{clientError.Message}", "Fehler", true);
                            }
                            catch (Exception ex)
                            {
                                // Unexpected exceptions are passed through the logon service so
                                // that a ClientError message can be shown.
                                ClientError? clientError = logonService.HandleException(ex);
                                Toast.Show($"{clientError.Message}", "Fehler", true);
                            }

                            // Units are added here whatever their DispatchOption, including
                            // Exclude. AddToFinal keeps only the first entry per unit id.
                            foreach (var suggestion in suggestedRessourcesAll)
                            {
                                // A unit belongs to a group when the group name appears in its
                                // comma-separated DispatchGroups, ignoring case. A unit with no
                                // DispatchGroups never matches.
                                var divisions = suggestion.Vehicle.Unit.DispatchGroups?.Replace(" ", "").Split(',');
                                if (divisions != null && divisions.Contains(matchedDispatchGroup, StringComparer.OrdinalIgnoreCase))
                                {
                                    AddToFinal(ref suggestedRessourcesFinal, suggestion);
                                }
                            }
                        }
                    }

                    // The keyword is copied because IsUnitGoodChoice counts down its amounts and
                    // removes equipment, and the operation's own keyword must not change.
                    Keyword keyword = keywordOriginal.Copy();
                    // True only when dispatch groups already produced suggestions and the
                    // IncludeKeywordEquipmenEvenIfDispatchOrderFound option is off. In that case equipment is not used to
                    // pick further units.
                    bool ignoreEquipment = suggestedRessourcesFinal.Count > 0 && !realmService.Commandcenter.Options.Contains(CommandcenterOption.IncludeKeywordEquipmenEvenIfDispatchOrderFound);
                    // Only amounts that are already required are raised by one. For example,
                    // AmountAmbulance 2 becomes 3, while 0 stays 0.
                    if (upgrade)
                    {
                        if (keyword.AmountDoctor > 0)
                        {
                            keyword.AmountDoctor++;
                        }
                        if (keyword.AmountAmbulance > 0)
                        {
                            keyword.AmountAmbulance++;
                        }
                        if (keyword.AmountAmbulanceDoctor > 0)
                        {
                            keyword.AmountAmbulanceDoctor++;
                        }
                        if (keyword.AmountAmbulanceICU > 0)
                        {
                            keyword.AmountAmbulanceICU++;
                        }
                        if (keyword.AmountAmbulanceSmall > 0)
                        {
                            keyword.AmountAmbulanceSmall++;
                        }
                        if (keyword.AmountDoctorGround > 0)
                        {
                            keyword.AmountDoctorGround++;
                        }
                        if (keyword.AmountHelicopter > 0)
                        {
                            keyword.AmountHelicopter++;
                        } if (keyword.AmountHelicopterICU > 0)
                        {
                            keyword.AmountHelicopterICU++;
                        }
                        // The loop is bounded by the count on keywordOriginal, so items appended
                        // during the loop are never read again. With equal counts, [A, B] becomes
                        // [A, B, A, B].
                        if (keyword.RequiredEquipment != null)
                        {
                            for (int i = 0; i < keywordOriginal.RequiredEquipment.Count; i++)
                            {
                                UnitEquipment equipment = keyword.RequiredEquipment[i];
                                keyword.RequiredEquipment.Add(equipment);
                            }
                        }
                    }

                    // Unfinished resources already on the operation are counted first, so their
                    // units use up the keyword's amounts and equipment before new units are
                    // suggested. Their boolean result is not used.
                    foreach (var item in operation.Ressources)
                    {
                        if (!item.Finished)
                        {
                            // Single throws when no vehicle, or more than one vehicle, has that
                            // unit id. That ends in the outer catch and GetAsync returns null.
                            IsUnitGoodChoice(keyword, realmService.Vehicles.Single(x => x.Unit.Id == item.UnitId).Unit, ignoreEquipment);
                        }
                    }

                    // Units already in the final list, from dispatch groups or earlier keywords,
                    // also use up requirements before the pool is searched.
                    foreach (var suggestion in suggestedRessourcesFinal)
                    {
                        IsUnitGoodChoice(keyword, suggestion.Vehicle.Unit, ignoreEquipment);
                    }

                    // The pool is walked in distance order, and a unit is added when it fills an
                    // amount or brings any required equipment. Exclude units are never added in
                    // this step.
                    foreach (SuggestedRessource suggestion in suggestedRessourcesAll)
                    {
                        if (suggestion.Vehicle.Unit.DispatchOption != UnitDispatchOption.Exclude && IsUnitGoodChoice(keyword, suggestion.Vehicle.Unit, ignoreEquipment))
                        {
                            AddToFinal(ref suggestedRessourcesFinal, suggestion);
                        }
                    }
                }

                return suggestedRessourcesFinal;
            }
            catch (ClientError clientError)
            {
                // A ClientError is shown directly. Null tells the caller that no suggestion could
                // be built.
                Toast.Show(clientError.Message, "Fehler", true);
                return null;
            }
            catch (Exception ex)
            {
                // Any other exception is converted by the logon service and shown in the same way.
                ClientError? clientError = logonService.HandleException(ex);
                Toast.Show(clientError.Message, "Fehler", true);
                return null;
            }
        }
        /// <summary>
        /// Checks a unit against the keyword and counts down what it covers, which changes the
        /// keyword passed in. Returns true when the unit filled an amount or supplied at least one
        /// required equipment item.
        /// </summary>
        private static bool IsUnitGoodChoice(Keyword keyword, Unit unit, bool ignoreEquipment)
        {
            bool itemsFound = false;

            // The else-if chain makes a unit fill at most one amount, in this fixed order: ITH,
            // ITW, regular ambulance, doctor, NAW, NEF, RTH, ambulance. A unit that counts as both
            // a regular ambulance and an ambulance uses up AmountAmbulanceSmall first, while that
            // amount is above 0.
            if (keyword.AmountHelicopterICU > 0 && unit.Category == UnitCategory.ITH)
            {
                keyword.AmountHelicopterICU--;
                itemsFound = true;
            }
            else if (keyword.AmountAmbulanceICU > 0 && unit.Category == UnitCategory.ITW)
            {
                keyword.AmountAmbulanceICU--;
                itemsFound = true;
            }
            else if (keyword.AmountAmbulanceSmall > 0 && unit.IsAmbulanceRegular())
            {
                keyword.AmountAmbulanceSmall--;
                itemsFound = true;
            }
            else if (keyword.AmountDoctor > 0 && unit.IsDoctor(true))
            {
                keyword.AmountDoctor--;
                itemsFound = true;
            }
            else if (keyword.AmountAmbulanceDoctor > 0 && unit.Category == UnitCategory.NAW)
            {
                keyword.AmountAmbulanceDoctor--;
                itemsFound = true;
            }
            else if (keyword.AmountDoctorGround > 0 && unit.Category == UnitCategory.NEF)
            {
                keyword.AmountDoctorGround--;
                itemsFound = true;
            }
            else if (keyword.AmountHelicopter > 0 && unit.Category == UnitCategory.RTH)
            {
                keyword.AmountHelicopter--;
                itemsFound = true;
            }
            else if (keyword.AmountAmbulance > 0 && unit.IsAmbulance())
            {
                keyword.AmountAmbulance--;
                itemsFound = true;
            }

            // When equipment is ignored, only the amount match decides the result.
            if (ignoreEquipment)
            {
                return itemsFound;
            }

            // found holds each matched equipment item once, even when the required list contains
            // it several times.
            List<UnitEquipment> found = [];
            if (keyword.RequiredEquipment != null)
            {
                foreach (UnitEquipment unitEquipment in keyword.RequiredEquipment)
                {
                    // A unit providing any required item counts as a good choice, even if it
                    // filled no amount.
                    if (unit.Equipments.Contains(unitEquipment))
                    {
                        if (!found.Contains(unitEquipment))
                        {
                            found.Add(unitEquipment);
                        }
                        itemsFound = true;
                    }
                }
            }

            // Remove deletes only the first occurrence, so duplicates added by an upgrade stay for
            // another unit. For example, [A, B, A, B] with a unit that has A becomes [B, A, B].
            foreach (UnitEquipment unitEquipment in found)
            {
                keyword.RequiredEquipment?.Remove(unitEquipment);
            }

            return itemsFound;
        }

        /// <summary>
        /// Matches by district id first, across all areas, and only then by district zip. An id
        /// match in a later area therefore wins over a zip match in an earlier one. Within each
        /// pass, the operation's address is tested before its POI's address, and the first match is
        /// returned.
        /// </summary>
        private static CommandcenterArea? FindArea(RealmService realmService, Operation operation)
        {
            foreach (CommandcenterArea area in realmService!.Commandcenter.Areas)
            {
                if (operation.Location.Address != null && area.DistrictId == operation.Location.Address.DistrictId)
                {
                    return area;
                }
                else if (operation.Location.Poi?.Address != null && area.DistrictId == operation.Location.Poi.Address.DistrictId)
                {
                    return area;
                }
            }

            // Zip fallback for when no area's DistrictId matched. When this also fails, the result
            // is null and the dispatch-group step is skipped.
            foreach (CommandcenterArea area in realmService!.Commandcenter.Areas)
            {
                if (operation.Location.Address != null && area.DistrictZip.Equals(operation.Location.Address.DistrictZip))
                {
                    return area;
                }
                else if (operation.Location.Poi?.Address != null && area.DistrictZip.Equals(operation.Location.Poi.Address.DistrictZip))
                {
                    return area;
                }
            }

            return null;
        }
        /// <summary>
        /// Rates a dispatch group by its member vehicles, comparing names case-insensitively.
        /// totalCount counts members that are ready, and availableCount counts the other members.
        /// For example, two ready members and one busy member give 1, and three ready members give
        /// 2.
        /// </summary>
        private static int GetDispatchGroupAvailableState(RealmService realmService, string dispatchGroup)
        {
            var totalCount = 0;
            var availableCount = 0;
            // Vehicles without DispatchGroups are never members of any group.
            foreach (Vehicle vehicle in realmService.Vehicles)
            {
                if (string.IsNullOrWhiteSpace(vehicle.Unit.DispatchGroups))
                {
                    continue;
                }

                string[] divisions = vehicle.Unit.DispatchGroups.Replace(" ", "").Split(",");
                if (divisions.Contains(dispatchGroup, StringComparer.InvariantCultureIgnoreCase))
                {
                    // Ready means not on notice to move and in status OnDuty or OnDutyAlongWay.
                    // ArrivedAtDestination counts too, but only with the
                    // UnitsWillBeSuggestedInStatus8 option.
                    if (!vehicle.NoticeToMove && (vehicle.Status == UnitStatus.OnDuty || vehicle.Status == UnitStatus.OnDutyAlongWay || (vehicle.Status == UnitStatus.ArrivedAtDestination && realmService.Commandcenter.Options.Contains(CommandcenterOption.UnitsWillBeSuggestedInStatus8))))
                    {
                        totalCount++;
                        continue;
                    }

                    availableCount++;
                }
            }

            // A group with no ready members, including a group with no members at all, returns 0
            // and is never matched.
            if (totalCount == 0)
            {
                return 0; // NoTotal Available!
            }
            else if (totalCount > 0 && availableCount > 0)
            {
                return 1; // Partial Available!
            }
            else
            {
                return 2; // All Available!
            }
        }

        /// <summary>
        /// Keeps the first entry per unit id, so a unit added earlier, for example through a
        /// dispatch group, keeps its position.
        /// </summary>
        private static void AddToFinal(ref List<SuggestedRessource> list, SuggestedRessource add)
        {
            if (list.Any(v => v.Vehicle.Unit.Id == add.Vehicle.Unit.Id))
            {
                return;
            }
            list.Add(add);
        }

        /// <summary>
        /// An alternative containing commas adds each comma-separated part as its own matched
        /// group. Otherwise the alternative is added whole. No duplicate check is done here.
        /// </summary>
        private static void AddToMatchedDispatchGroupsFromAlternative(List<string> matchedDispatchGroups, string availableAlternative)
        {
            if (availableAlternative.Contains(","))
            {
                matchedDispatchGroups.AddRange(availableAlternative.Split(","));
            }
            else
            {
                matchedDispatchGroups.Add(availableAlternative);
            }
        }
    }
}
