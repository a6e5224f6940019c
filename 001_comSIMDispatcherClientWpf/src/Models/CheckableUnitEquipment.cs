/*
 * Wraps a UnitEquipment together with an IsChecked flag for checkbox lists; both properties raise
 * change notifications through ReactiveUI's Reactive attribute.
 */
using com.SIMDispatcher.Shared.Models;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// Wrapper for UnitEquipment with Checkbox
/// </summary>
public class CheckableUnitEquipment : ReactiveObject
{
    [Reactive]
    public UnitEquipment Equipment { get; set; }

    [Reactive]
    public bool IsChecked { get; set; }

    internal CheckableUnitEquipment(UnitEquipment equipment)
    {
        Equipment = equipment;
    }
}
