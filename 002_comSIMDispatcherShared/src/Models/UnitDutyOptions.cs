using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Defines duty options for simulation purposes.
/// </summary>
public enum UnitDutyOptions
{
    /// <summary>
    /// Unit is always on duty.
    /// </summary>
    AlwaysOnDuty,

    /// <summary>
    /// Unit is only on duty during periods.
    /// </summary>
    OnlyOnPeriods,

    /// <summary>
    /// Unit is on duty during the day.
    /// </summary>
    DuringDay,

    /// <summary>
    /// Unit is on duty during the night.
    /// </summary>
    DuringNight
}
