using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Pairs an equipment item with the percentage of cases that need it; Equipment may be null and
/// RequiredPercent is not range checked.
/// </summary>
public class MissionRequiredEquipment : ReactiveObject
{
    private int _requiredPercent;
    private UnitEquipment? _equipment;
    
    /// <summary>
    ///     Specified in what percentage of the case the vehicle should be supplied with the necessary device.
    /// </summary>
    [Reactive] public int RequiredPercent { get => _requiredPercent; set => this.RaiseAndSetIfChanged(ref _requiredPercent, value); }

    /// <summary>
    ///     The device that must be supplied by the vehicle with a certain percentage.
    /// </summary>
    [Reactive] public UnitEquipment? Equipment { get => _equipment; set => this.RaiseAndSetIfChanged(ref _equipment, value); }
}
