/*
 * Describes a radio group as a ReactiveObject whose [Reactive] properties raise change
 * notifications. This lets its blocked, muted, active and last-broadcaster state be shown live.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

public class Radiogroup : ReactiveObject
{
    [Reactive] public int Id { get; set; }

    [Reactive] public int CommandcenterId { get; set; }

    [Reactive] public string? CommandcenterCallsign { get; set; }

    [Reactive] public string Name { get; set; }

    [Reactive] public bool IsCommandcenterCallGroup { get; set; }

    [Reactive] public bool IsBlocked { get; set; }

    [Reactive] public bool IsMuted { get; set; }

    [Reactive] public bool IsActive { get; set; }

    [Reactive] public string? LastBroadcastBy { get; set; }

    public override string ToString()
    {
        // Only Name is returned, so lists show the group by name alone.
        return Name;
    }
}
