namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Contains an alternative set of permissions based on user special roles.
/// </summary>
public enum UserSpecialRole
{
    /// <summary>
    /// No change to standard user permissions
    /// </summary>
    NotSet = 0,

    /// <summary>
    /// MVP with special rights
    /// </summary>
    MVP,

    /// <summary>
    /// GARVAZA employee, beyond developers duties
    /// </summary>
    GARVAZA,

    /// <summary>
    /// Actual developer working on this project
    /// </summary>
    Developer
}
