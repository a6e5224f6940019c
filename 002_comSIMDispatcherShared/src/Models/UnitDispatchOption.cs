using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Contains unit dispatch options.
/// </summary>
public enum UnitDispatchOption
{

    /// <summary>
    /// Default behaviour.
    /// </summary>
    Normal,

    /// <summary>
    /// Excluded from dispatch.
    /// </summary>
    Exclude,

    /// <summary>
    /// Minimum distance.
    /// </summary>
    MinDistance,

    /// <summary>
    /// Maximum distance.
    /// </summary>
    MaxDistance
}
