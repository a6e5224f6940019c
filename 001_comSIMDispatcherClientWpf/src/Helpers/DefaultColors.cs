using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

///<summary>
/// Default status colors
/// </summary>
public static class DefaultColors
{

    /// <summary>
    /// Get status background color by UnitStatus
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public static string StatusBackground(int status)
    {
        // Any int is accepted; a value outside the enum falls to the default arm of the switch.
        return StatusBackground((UnitStatus)status);
    }

    /// <summary>
    /// Get status background color by UnitStatus
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public static string StatusBackground(UnitStatus status)
    {
        // Unknown statuses get black, which is paired with the white default foreground.
        return status switch
        {
            UnitStatus.UrgentSpeakRequest => "#f89406",
            UnitStatus.OnDuty => "#87d37c",
            UnitStatus.OnDutyAlongWay => "#019875",
            UnitStatus.SpeakRequest => "#fef160",
            UnitStatus.OnTheWay => "#d64541",
            UnitStatus.OnScene => "#4b77be",
            UnitStatus.DriveToDestination => "#bdc3c7",
            UnitStatus.ArrivedAtDestination => "#663399",
            UnitStatus.Individual => "#d2527f",
            UnitStatus.NotOnDuty => "#6c7a89",
            _ => "#000000",
        };
    }

    /// <summary>
    /// Get status foreground color by UnitStatus
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public static string StatusForeground(int status)
    {
        // Cast without range check; undefined values reach the default arm below.
        return StatusForeground((UnitStatus)status);
    }

    /// <summary>
    /// Get status foreground color by UnitStatus
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public static string StatusForeground(UnitStatus status)
    {
        // Only StatusWithoutTurn uses black text, matching its light yellow background; everything
        // else, including unknown values, uses white.
        return status switch
        {
            UnitStatus.UrgentSpeakRequest => "#ffffff",
            UnitStatus.OnDuty => "#ffffff",
            UnitStatus.OnDutyAlongWay => "#ffffff",
            UnitStatus.SpeakRequest => "#000000",
            UnitStatus.OnTheWay => "#ffffff",
            UnitStatus.OnScene => "#ffffff",
            UnitStatus.DriveToDestination => "#ffffff",
            UnitStatus.ArrivedAtDestination => "#ffffff",
            UnitStatus.Individual => "#ffffff",
            UnitStatus.NotOnDuty => "#ffffff",
            _ => "#ffffff",
        };
    }
}
