namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// A plain snapshot without change notification. Available comes from the sender and is not worked
/// out here from CurrentPlayers and MaxPlayers.
/// </summary>
public class SessionAlive
{
    /// <summary>
    ///     ID der Session
    /// </summary>
    public int SessionId { get; set; }

    /// <summary>
    ///     liefert true zurück, falls verfügbare Spieleranzahl noch nicht erreicht ist
    /// </summary>
    public bool Available { get; set; }

    /// <summary>
    ///     aktuelle Anzahl an Spielern, die sich beim Server registriert haben
    /// </summary>
    public int CurrentPlayers { get; set; }

    /// <summary>
    ///     maximal verfügbare Spieleranzahl
    /// </summary>
    public int MaxPlayers { get; set; }
}
