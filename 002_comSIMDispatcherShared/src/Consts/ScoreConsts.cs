/*
 * The first season start is stored as separate UTC year, month, day and hour fields, followed by
 * season lengths in weeks per league and points per action; ScoreExtensions builds season
 * boundaries from these values.
 */
namespace com.SIMDispatcher.Shared.Consts;

public static class ScoreConsts
{
    public const int FIRST_SEASON_START_UTC_DAY = 1;
    public const int FIRST_SEASON_START_UTC_MONTH = 07;
    public const int FIRST_SEASON_START_UTC_YEAR = 2023;
    public const int FIRST_SEASON_START_UTC_HOUR = 18;

    /// <summary>
    /// Each higher league doubles the length of the one below it: 12, 24 and 48 weeks.
    /// </summary>
    public const int DURATION_LEAGUE_WEEKS_MIDDLE = 12;
    public const int DURATION_LEAGUE_WEEKS_UPPER = 24;
    public const int DURATION_LEAGUE_WEEKS_HIGHER = 48;

    public const int POINTS_FOR_DISPATCHEMERGENCYOPERATION = 50;
    public const int POINTS_FOR_HANDLEEMERGENCYCALL = 30;
}
