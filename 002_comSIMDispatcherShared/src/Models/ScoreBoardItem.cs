/*
 * One scoreboard row, holding a user id, an optional username, a rank and a point total.
 */
namespace com.SIMDispatcher.Shared.Models;

public class ScoreBoardItem
{
    public int UserId { get; set; }

    public string? UserUsername { get; set; }

    public int Rank { get; set; }

    public long TotalPoints { get; set; }
}
