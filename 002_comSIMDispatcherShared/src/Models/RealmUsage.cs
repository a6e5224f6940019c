namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Usage level of realm data.
/// </summary>
public enum RealmUsage
{

    /// <summary>
    /// Low usage
    /// </summary>
    Low,

    /// <summary>
    /// Middle usage
    /// </summary>
    Middle,

    /// <summary>
    /// High usage
    /// </summary>
    High,

    /// <summary>
    /// Full usage
    /// </summary>
    Full
}
