namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Data entry locations available.
/// </summary>
public enum UserInputLocation
{

    /// <summary>
    /// Commandcenter review.
    /// </summary>
    CommandcenterReview,

    /// <summary>
    /// Mission review.
    /// </summary>
    MissionReview,

    /// <summary>
    /// Session chat.
    /// </summary>
    SessionChat,

    /// <summary>
    /// Session operation documentation.
    /// </summary>
    SessionOperationDocumentation
}
