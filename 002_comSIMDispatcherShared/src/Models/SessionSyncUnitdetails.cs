/*
 * Carries one unit's state for session sync: dispatch count and last dispatch time, suggestion and
 * notice flags, position and status.
 */
namespace com.SIMDispatcher.Shared.Models;

public class SessionSyncUnitdetails
{
    public int UnitId { get; set; }
    public int DispatchCounter { get; set; }

    public bool InSuggestion { get; set; }
    public DateTime? LastDispatchOn { get; set; }

    public bool NoticeToMove { get; set; }
    public bool NoticeToSpeak { get; set; }
    public bool SpeakRequest { get; set; }

    public double[] Position { get; set; }

    public UnitStatus Status { get; set; }
}
