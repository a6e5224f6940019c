using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Defines how the call sign is displayed.
/// </summary>
public enum StatuspageDisplayOption
{

    /// <summary>
    /// Displays the full call sign.
    /// </summary>
    CallSign,

    /// <summary>
    /// Displays i.e. "03/83-22"
    /// </summary>
    CallSignShort,

    /// <summary>
    /// Displays the call sign as spoken.
    /// </summary>
    CallSignVerbal
}
