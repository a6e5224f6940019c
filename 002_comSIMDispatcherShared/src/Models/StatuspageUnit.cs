/*
 * Places a unit, by UnitId, on a status page under an optional group, with change notifications.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

public class StatuspageUnit : ReactiveObject
{
    [Reactive] public int Id { get; set; }

    [Reactive] public int UnitId { get; set; }

    [Reactive] public string? Group { get; set; }

    public override string ToString()
    {
        // Id 12 with Group "North" gives "12 (North)", and a null Group prints as "12 ()".
        return $"{UnitId} ({Group})";
    }
}
