/*
 * Maps each score league to its rank range and season length, then derives the current season
 * window from one fixed first-season start. GetSeasonInfo counts whole weeks since that start and
 * divides by the league length to get a zero-based season index. From that index it builds the
 * season start, the end, and a freeze point four weeks before the end. Any league value other than
 * the three known ones throws ArgumentOutOfRangeException.
 */
using com.SIMDispatcher.Shared.Consts;
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class ScoreExtensions
{
    /// <summary>
    /// Return league no. range from e.g. 1-4
    /// </summary>
    public static Tuple<int, int> GetRankRange(this ScoreLeague scoreLeague)
    {
        switch (scoreLeague)
        {
            case ScoreLeague.MiddleService:
                // Ranges are inclusive and run on without gaps across the leagues: 1-4, 5-8 and
                // 9-13.
                return new Tuple<int, int>(1, 4);
            case ScoreLeague.UpperService:
                return new Tuple<int, int>(5, 8);
            case ScoreLeague.HigherService:
                return new Tuple<int, int>(9, 13);
            default:
                throw new ArgumentOutOfRangeException(nameof(scoreLeague), scoreLeague, null);
        }
    }

    /// <summary>
    /// Return league length in weeks
    /// </summary>
    public static int GetLeagueLengthInWeeks(this ScoreLeague scoreLeague)
    {
        switch (scoreLeague)
        {
            case ScoreLeague.MiddleService:
                return ScoreConsts.DURATION_LEAGUE_WEEKS_MIDDLE;
            case ScoreLeague.UpperService:
                return ScoreConsts.DURATION_LEAGUE_WEEKS_UPPER;
            case ScoreLeague.HigherService:
                return ScoreConsts.DURATION_LEAGUE_WEEKS_HIGHER;
            default:
                throw new ArgumentOutOfRangeException(nameof(scoreLeague), scoreLeague, null);
        }
    }

    /// <summary>
    /// Return current info about score season
    /// </summary>
    public static ScoreSeasonInfo GetSeasonInfo(this ScoreLeague scoreLeague, DateTimeOffset timestamp)
    {
        // The DateTime has unspecified kind, and giving it a zero offset makes its fields count as
        // UTC.
        var firstSeasonStartTs = new DateTimeOffset(new DateTime(
                ScoreConsts.FIRST_SEASON_START_UTC_YEAR,
                ScoreConsts.FIRST_SEASON_START_UTC_MONTH,
                ScoreConsts.FIRST_SEASON_START_UTC_DAY,
                ScoreConsts.FIRST_SEASON_START_UTC_HOUR, 0, 0),
            TimeSpan.Zero);

        var daysSinceFirstStart = (timestamp - firstSeasonStartTs).TotalDays;
        var weeksSinceFirstStart = (int)(daysSinceFirstStart / 7d);
        // Both divisions truncate toward zero. For example, 100 days after the start in
        // MiddleService gives 14 weeks, 14/12 = 1, a start 84 days in, an end at 168 days and
        // season Number 2. A timestamp up to a week before the first start also gives season index
        // 0.
        var currentLeagueSeasonNo = weeksSinceFirstStart / GetLeagueLengthInWeeks(scoreLeague);

        var currentSeasonStart = firstSeasonStartTs.AddDays(
            currentLeagueSeasonNo * 7 * GetLeagueLengthInWeeks(scoreLeague));
        var currentSeasonEnd = currentSeasonStart.AddDays(GetLeagueLengthInWeeks(scoreLeague) * 7);

        // For the 12-week league, Freeze falls 28 days before the end, which covers the last 4 of
        // the 12 weeks.
        return new ScoreSeasonInfo
        {
            End = currentSeasonEnd,
            Start = currentSeasonStart,
            League = scoreLeague,
            Freeze = currentSeasonEnd.AddDays(-28),
            Number = currentLeagueSeasonNo + 1 // increment since currentLeagueSeasonNo starts at 0
        };
    }
}
