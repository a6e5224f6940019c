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
            UnitStatus.DrivingToStation => "#f89406",
            UnitStatus.AvailableWache => "#87d37c",
            UnitStatus.AvailableStreet => "#019875",
            UnitStatus.StatusWithoutTurn => "#fef160",
            UnitStatus.OnTheWayToEmergency => "#d64541",
            UnitStatus.AtEmergencyScene => "#4b77be",
            UnitStatus.TheWayToHospital => "#bdc3c7",
            UnitStatus.AtHospital => "#663399",
            UnitStatus.OnTheRunHome => "#d2527f",
            UnitStatus.NotYetEngaged => "#6c7a89",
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
            UnitStatus.DrivingToStation => "#ffffff",
            UnitStatus.AvailableWache => "#ffffff",
            UnitStatus.AvailableStreet => "#ffffff",
            UnitStatus.StatusWithoutTurn => "#000000",
            UnitStatus.OnTheWayToEmergency => "#ffffff",
            UnitStatus.AtEmergencyScene => "#ffffff",
            UnitStatus.TheWayToHospital => "#ffffff",
            UnitStatus.AtHospital => "#ffffff",
            UnitStatus.OnTheRunHome => "#ffffff",
            UnitStatus.NotYetEngaged => "#ffffff",
            _ => "#ffffff",
        };
    }
}
