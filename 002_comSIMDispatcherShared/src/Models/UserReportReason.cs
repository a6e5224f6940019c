namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Choices for users reporting other users.
/// </summary>
public enum UserReportReason
{
    /// <summary>
    /// Spam and trolling
    /// </summary>
    SpamTrolling,

    /// <summary>
    /// Offense
    /// </summary>
    Offense,

    /// <summary>
    /// Menacing behaviour
    /// </summary>
    Menace,

    /// <summary>
    /// Advertising and fraud
    /// </summary>
    AdvertisingFraud,

    /// <summary>
    /// Illegal activities
    /// </summary>
    IllegalActivities,

    /// <summary>
    /// Other
    /// </summary>
    Other
}
