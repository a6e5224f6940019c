using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Provides a list of available commandcenter responses.
/// </summary>
public enum RadiogroupTextCommandcenter {

    /// <summary>
    /// Call unit.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(CallUnit))]
    CallUnit,

    /// <summary>
    /// Go ahead.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(GoAhead))]
    GoAhead,

    /// <summary>
    /// Confirmed.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(Confirmed))]
    Confirmed,

    /// <summary>
    /// End confirmed.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(ConfirmedEnd))]
    ConfirmedEnd,

    /// <summary>
    /// Stand by for further instructions.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(StandBy))]
    StandBy,

    /// <summary>
    /// Request status.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(QuestionStatus))]
    QuestionStatus,

    /// <summary>
    /// Request destination.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(QuestionDestination))]
    QuestionDestination,

    /// <summary>
    /// Request patient name.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(QuestionPatientName))]
    QuestionPatientName,

    /// <summary>
    /// No doctor available for patient.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(DoctorNotAvailable))]
    DoctorNotAvailable,

    /// <summary>
    /// Doctor on the way.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(DoctorOnTheWay))]
    DoctorOnTheWay,

    /// <summary>
    /// Operation aborted.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(OperationAbort))]
    OperationAbort,

    /// <summary>
    /// Note follow up.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(NoteFollowUp))]
    NoteFollowUp,

    /// <summary>
    /// Note urgent follow up.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(NoteFolowUpUrgent))]
    NoteFolowUpUrgent,

    /// <summary>
    /// Repeat last message.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(Repeat))]
    Repeat,

    /// <summary>
    /// Free text response.
    /// </summary>
    [Display(ResourceType = typeof(Localization.RadiogroupTextCommandcenterLocalization), Description = nameof(Text))]
    Text

}
