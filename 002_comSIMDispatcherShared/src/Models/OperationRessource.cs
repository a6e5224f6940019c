/*
 * Tracks one unit assigned to an operation: its unit status, the dispatch time, one optional
 * timestamp per named status, and a finished flag. Every property is [Reactive], so views see each
 * change, and unset times stay null.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class OperationRessource : ReactiveObject
    {
        [Reactive] public int Id { get; set; }

        [Reactive] public int UnitId { get; set; }

        [Reactive] public UnitStatus? UnitStatus { get; set; } = null;

        [Reactive] public DateTime? TimeDispatch { get; set; } = null;

        [Reactive] public DateTime? TimeS3 { get; set; } = null;

        [Reactive] public DateTime? TimeS4 { get; set; } = null;

        [Reactive] public DateTime? TimeS7 { get; set; } = null;

        [Reactive] public DateTime? TimeS8 { get; set; } = null;

        [Reactive] public DateTime? TimeS1 { get; set; } = null;

        [Reactive] public DateTime? TimeS9 { get; set; } = null;

        [Reactive] public bool Finished { get; set; } = false;
    }
}
