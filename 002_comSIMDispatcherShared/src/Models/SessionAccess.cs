namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Session access method
/// </summary>
public enum SessionAccess
{

    /// <summary>
    /// Private access.
    /// </summary>
    Private,

    /// <summary>
    /// Access for friends.
    /// </summary>
    Friends,

    /// <summary>
    /// Public access.
    /// </summary>
    Public

}
