using com.SIMDispatcher.Shared.Models;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// Suggested ressource
/// </summary>
public class SuggestedRessource : ReactiveObject
{
    /// <summary>
    /// Start coordinates
    /// </summary>
    [Reactive]
    public double[] CordsStart { get; set; }

    /// <summary>
    /// Distance in meters
    /// </summary>
    [Reactive]
    public double DistanceMeters { get; set; }

    /// <summary>
    /// Vehicle
    /// </summary>
    [Reactive]
    public Vehicle Vehicle { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public SuggestedRessource()
    {
    }

    public override string ToString()
    {
        // DistanceMeters is printed unrounded, so 1234.5 shows as "... - 1234.5m"; a null Vehicle
        // prints as empty text.
        return $"{Vehicle} - {DistanceMeters}m";
    }
}
