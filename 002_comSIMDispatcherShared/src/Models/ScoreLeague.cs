using System.Diagnostics.CodeAnalysis;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Defines the available scores league instances for user ranking purposes.
/// </summary>
public enum ScoreLeague {

    /// <summary>
    /// First league
    /// </summary>
    MiddleService,

    /// <summary>
    /// Second league
    /// </summary>
    UpperService,

    /// <summary>
    /// Third league
    /// </summary>
    HigherService
}
