using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Provides a list of available unit responses.
/// </summary>
public enum RadiogroupTextUnit {

    /// <summary>
    /// Transporting patient to hospital.
    /// </summary>
    PatientTransportToHospital,

    /// <summary>
    /// Longer time to scene.
    /// </summary>
    LongDistanceToScene,

    /// <summary>
    /// Status message.
    /// </summary>
    Status,

    /// <summary>
    /// Destination message.
    /// </summary>
    Destination,

    /// <summary>
    /// Operation aborted.
    /// </summary>
    OperationAbort,

    /// <summary>
    /// Follow up requested.
    /// </summary>
    FollowUp,

    /// <summary>
    /// Urgent follow up required.
    /// </summary>
    UrgentFollowUp,

    /// <summary>
    /// Unit available for follow up tasks.
    /// </summary>
    ForFollowUpAvailable,

    /// <summary>
    /// Unable to locate scene.
    /// </summary>
    LocationNotFound,

    /// <summary>
    /// Unit waiting for further instructions.
    /// </summary>
    WeAreWaiting,

    /// <summary>
    /// Patient name.
    /// </summary>
    PatientName,

    /// <summary>
    /// Request for doctor.
    /// </summary>
    RequestDoctor,

    /// <summary>
    /// Confirmed. No doctor available.
    /// </summary>
    ConfirmedNoDoctorAvailable,

    /// <summary>
    /// Handover to ambulance done.
    /// </summary>
    DoctorHandoverToAmbulance,

    /// <summary>
    /// Transport without doctor.
    /// </summary>
    TransportWithoutDoctor,

    /// <summary>
    /// Transport with doctor.
    /// </summary>
    TransportWithDoctor,

    /// <summary>
    /// Confirmed doctor on the way.
    /// </summary>
    ConfirmedDoctorOnTheWay,

    /// <summary>
    /// Request carrying help.
    /// </summary>
    RequestCarryingHelp,

    /// <summary>
    /// Request aerial ladder for patient access.
    /// </summary>
    RequestLadder,

    /// <summary>
    /// Situation report aerial ladder for patient access.
    /// </summary>
    SituationReportLadder,

    /// <summary>
    /// Patient ambulant.
    /// </summary>
    PatientAmbulant,

    /// <summary>
    /// Patient deceased.
    /// </summary>
    PatientDead,

    /// <summary>
    /// Situation report while on scene.
    /// </summary>
    SituationReport,

    /// <summary>
    /// Confirmed.
    /// </summary>
    Confirmed,

    /// <summary>
    /// No firefighters required.
    /// </summary>
    NoFirefightersRequired,

    /// <summary>
    /// Not required at scene.
    /// </summary>
    NotRequiredHere,

    /// <summary>
    /// Firefighters required.
    /// </summary>
    RequestFirefighters,

    /// <summary>
    /// Request door opening.
    /// </summary>
    RequestOpenDoor,

    /// <summary>
    /// Door opened.
    /// </summary>
    DoorOpened,

    /// <summary>
    /// Not required here, waiting for firefighters.
    /// </summary>
    NotRequiredHereWaitingForFirefighters,

    /// <summary>
    /// No firefighters required, waiting for ambulance.
    /// </summary>
    NoFirefightersRequiredWaitingForAmbulance
}
