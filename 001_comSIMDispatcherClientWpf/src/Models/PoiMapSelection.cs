using MapControl;

namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// POI selection on map
/// </summary>
public class PoiMapSelection
{
    /// <summary>
    /// Location of POI
    /// </summary>
    public Location? Location { get; set; }
}
