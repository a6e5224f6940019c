/*
 * Pairs one season's details with its list of scoreboard entries.
 */
namespace com.SIMDispatcher.Shared.Models;

public class ScoreBoard
{
    public ScoreSeasonInfo SeasonInfo { get; set; }

    public List<ScoreBoardItem> Items { get; set; }
}
