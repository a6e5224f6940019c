/*
 * Lets the user browse resource suggestions for one operation and narrow them with unit-type and
 * equipment checkboxes. SetSender loads the suggestions for the sender's selected operation and
 * skips units the sender already lists. When SuggestedRessourcesView is assigned, FilterRecords is
 * attached as its filter. Any change to a filter flag or equipment checkbox then refreshes the
 * view, so the filter runs again over every record. Filters combine with OR: a record shows if it
 * matches any checked criterion, and all records show when nothing is checked.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Data;
using GARVAZA.Shared.Extensions;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

public class RessourcesViewModel : BaseViewModel, IDisposable
{
    private readonly RealmService realmService;
    private readonly SuggestionService suggestionService;
    [Reactive]
    public bool FilterAmbulance { get; set; }
    [Reactive]
    public bool FilterAmbulanceRegular { get; set; }
    [Reactive]
    public bool FilterAmbulanceVolunteer { get; set; }
    [Reactive]
    public bool FilterDoctor { get; set; }
    [Reactive]
    public bool FilterFirefighter { get; set; }
    [Reactive]
    public bool FilterFirstResponder { get; set; }
    [Reactive]
    public ICollectionViewAdv? SuggestedRessourcesView { get; set; }
    [Reactive]
    public string? Title { get; set; }
    public Commandcenter Commandcenter =>
        realmService.Commandcenter;
    /// <summary>
    /// Holds one checkbox per unit equipment, built once in the constructor. The checked entries
    /// act as extra OR filters.
    /// </summary>
    public ObservableCollection<CheckableUnitEquipment> FilterEquipment { get; init; } = [];
    public LogonService LogonService { get; }
    /// <summary>
    /// The operation view model these suggestions are for; SetSender sets it and Dispose clears it.
    /// </summary>
    public OperationViewModel? Sender { get; set; }
    public ObservableCollection<SuggestedRessource> SuggestedRessources { get; init; } = new();

    public RessourcesViewModel(RealmService realmService, LogonService logonService)
    {
        this.realmService = realmService;
        LogonService = logonService;
        // Resolved from the realm service's own service scope; the ! asserts that a registration
        // exists.
        suggestionService = realmService.Scope.ServiceProvider.GetService<SuggestionService>()!;
        foreach (var item in new EnumCollection().UnitEquipments)
        {
            // A custom equipment entry is kept only if the commandcenter defines a custom
            // equipment with the same number. When the commandcenter or its CustomEquipments list
            // is null, every custom entry is kept.
            if (item.ToString().StartsWith("Custom"))
            {
                // Do not add CustomEquipments which are not configured in this commandcenter
                if (Commandcenter?.CustomEquipments != null)
                {
                    var number = Convert.ToInt32(item.ToString().GetAfter("Custom"));
                    if (Commandcenter.CustomEquipments.All(x => x.Number != number))
                        continue;
                }
            }

            var checkableUnitEquipment = new CheckableUnitEquipment(item);
            // Ticking or unticking an equipment runs the filter again over the current view.
            checkableUnitEquipment.WhenAnyValue(x => x.IsChecked).Subscribe(x =>
            {
                SuggestedRessourcesView?.Refresh();
            });
            FilterEquipment.Add(checkableUnitEquipment);
        }

        // WhenAnyValue also fires with the current value when it subscribes. At that point the
        // view is still null and SetFilter returns; each later assignment attaches the filter to
        // the new view.
        this.WhenAnyValue(x => x.SuggestedRessourcesView).Subscribe(_ =>
        {
            SetFilter();
        });
        this.WhenAnyValue(x => x.FilterAmbulance).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
        this.WhenAnyValue(x => x.FilterAmbulanceRegular).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
        this.WhenAnyValue(x => x.FilterAmbulanceVolunteer).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
        this.WhenAnyValue(x => x.FilterDoctor).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
        this.WhenAnyValue(x => x.FilterFirefighter).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
        this.WhenAnyValue(x => x.FilterFirstResponder).Subscribe(_ =>
        {
            SuggestedRessourcesView?.Refresh();
        });
    }

    /// <summary>
    /// Drops the sender reference and empties both collections.
    /// </summary>
    public void Dispose()
    {
        Sender = null;
        FilterEquipment?.Clear();
        SuggestedRessources?.Clear();
    }

    /// <summary>
    /// Call before showing the view. It sets the title and adds each suggestion for the sender's
    /// selected operation, skipping any whose unit id already appears in the sender's own
    /// SuggestedRessources. Repeated calls add to the existing list without clearing it.
    /// </summary>
    public void SetSender(OperationViewModel sender)
    {
        Sender = sender;
        Title = $"Manuelle Auswahl für {sender.SelectedOperation}";
        foreach (var suggestedRessource in suggestionService.GetForBrowser(sender.SelectedOperation))
        {
            if (Sender.SuggestedRessources.All(x => x.Vehicle.Unit.Id != suggestedRessource.Vehicle.Unit.Id))
                SuggestedRessources.Add(suggestedRessource);
        }
    }

    private bool FilterRecords(object obj)
    {
        try
        {
            var sr = (SuggestedRessource)obj;

            // With no flag and no equipment checked, every record passes.
            if (!FilterAmbulance && !FilterAmbulanceRegular && !FilterAmbulanceVolunteer && !FilterDoctor &&
                !FilterFirefighter && !FilterFirstResponder &&
                FilterEquipment.Count(x => x.IsChecked) < 1)
                return true;
            if (FilterFirstResponder && sr.Vehicle.Unit.IsFirstResponder)
                return true;
            // The doctor, regular ambulance and ambulance filters match only primary units.
            // Non-primary units of those kinds are left to the volunteer filter.
            if (FilterDoctor && sr.Vehicle.Unit.IsDoctor() && sr.Vehicle.Unit.IsPrimaryUnit)
                return true;
            if (FilterFirefighter && sr.Vehicle.Unit.IsFirefighter())
                return true;
            if (FilterAmbulanceRegular && sr.Vehicle.Unit.IsAmbulanceRegular() && sr.Vehicle.Unit.IsPrimaryUnit)
                return true;
            if (FilterAmbulance && sr.Vehicle.Unit.IsAmbulance() && sr.Vehicle.Unit.IsPrimaryUnit)
                return true;
            // The volunteer filter matches categories Am and Am2, and also any non-primary doctor
            // or ambulance unit. Example: with only FilterDoctor checked, a non-primary doctor
            // unit is hidden; checking FilterAmbulanceVolunteer as well shows it through the check
            // below.
            if (FilterAmbulanceVolunteer && (sr.Vehicle.Unit.Category == UnitCategory.Am ||
                                             sr.Vehicle.Unit.Category == UnitCategory.Am2))
                return true;
            if (FilterAmbulanceVolunteer)
            {
                if (sr.Vehicle.Unit.IsAmbulance() || sr.Vehicle.Unit.IsAmbulanceRegular() ||
                    sr.Vehicle.Unit.IsDoctor())
                {
                    if (!sr.Vehicle.Unit.IsPrimaryUnit)
                        return true;
                }
            }

            // A unit passes if it has at least one of the checked equipments.
            foreach (var checkedItem in FilterEquipment.Where(x => x.IsChecked))
            {
                if (sr.Vehicle.Unit.Equipments.Any(x => x == checkedItem.Equipment))
                    return true;
            }

            return false;
        }
        catch (ClientError)
        {
            return false;
        }
        catch (Exception ex)
        {
            LogonService.HandleException(ex);
            return false;
        }
    }

    private void SetFilter()
    {
        if (SuggestedRessourcesView == null) return;

        // Adds FilterRecords with +=, so it is attached once for each assigned view.
        SuggestedRessourcesView.Filter += FilterRecords;
    }
}
