/*
 * Describes a scoring season by its league and number, with start, end and freeze timestamps that
 * include offsets.
 */
namespace com.SIMDispatcher.Shared.Models;

public class ScoreSeasonInfo
{
    public ScoreLeague League { get; set; }

    public DateTimeOffset Start { get; set; }

    public DateTimeOffset End { get; set; }

    public DateTimeOffset Freeze { get; set; }

    public int Number { get; set; }
}
