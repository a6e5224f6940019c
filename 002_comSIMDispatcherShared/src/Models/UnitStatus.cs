using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Contains possible unit statuses as defined in status radio groups
/// </summary>
public enum UnitStatus {

    /// <summary>
    /// Urgent request for speaking
    /// </summary>
    UrgentSpeakRequest,

    /// <summary>
    /// On duty along the way.
    /// </summary>
    OnDutyAlongWay,

    /// <summary>
    /// On duty and available.
    /// </summary>
    OnDuty,

    /// <summary>
    /// On the way to location.
    /// </summary>
    OnTheWay,

    /// <summary>
    /// On scene.
    /// </summary>
    OnScene,

    /// <summary>
    /// Request for speaking.
    /// </summary>
    SpeakRequest,

    /// <summary>
    /// Not on duty.
    /// </summary>
    NotOnDuty,

    /// <summary>
    /// On the way to destination.
    /// </summary>
    DriveToDestination,

    /// <summary>
    /// At destination.
    /// </summary>
    ArrivedAtDestination,

    /// <summary>
    /// Individual status.
    /// </summary>
    Individual

}
