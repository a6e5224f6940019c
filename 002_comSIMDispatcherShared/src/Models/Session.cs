using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Only members marked [Reactive] notify views. Category, Name, RealmHostname and the other plain
/// properties change silently, so a bound view keeps showing the old value.
/// </summary>
public class Session : ReactiveObject
{
    /// <summary>
    ///     Zugriffsrechte
    /// </summary>
    [Reactive]
    public SessionAccess Access { get; set; }

    /// <summary>
    ///     Leitstellentyp
    /// </summary>
    public CommandcenterCategory Category { get; set; }

    /// <summary>
    ///     Zeitpunkt, als die Leitstellendaten zuletzt geändert wurden
    /// </summary>
    public DateTime? CommandcenterChangedOn { get; set; }

    /// <summary>
    ///     Die ID des Bilds, das im Rechten Seitenmenu des Client angezeigt wird.
    /// </summary>
    [Reactive]
    public Guid? HeaderImageId { get; set; }

    /// <summary>
    ///     Die ID der Leitstelle
    /// </summary>
    public int CommandcenterId { get; set; }

    /// <summary>
    ///     Die ID des Erstellers der Session
    /// </summary>
    public int CreatedByUserId { get; set; }

    /// <summary>
    ///     Der Benutzername des Erstellers der Session
    /// </summary>
    public string CreatedByUsername { get; set; }

    /// <summary>
    ///     Session-Erstellungszeitpunkt in UTC
    /// </summary>
    public DateTime? CreatedOn { get; set; }

    /// <summary>
    ///     aktuelle Anzahl an Spielern, die sich beim Server registriert haben
    /// </summary>
    [Reactive]
    public int CurrentPlayers { get; set; }

    /// <summary>
    ///     ID der Session
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    ///     maximal verfügbare Spieleranzahl
    /// </summary>
    [Reactive]
    public int MaxPlayers { get; set; }

    /// <summary>
    ///     Name, der Leitstelle
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Fortschritt der Szenario/Leitstellenerstellung in Prozent
    /// </summary>
    [Reactive]
    public int PercentCreated { get; set; }

    /// <summary>
    ///     Realm-Land
    /// </summary>
    public Country RealmCountry { get; set; }

    /// <summary>
    ///     Realm-Hostname
    /// </summary>
    public string RealmHostname { get; set; }

    /// <summary>
    ///     Statusdetails
    /// </summary>
    [Reactive]
    public SessionState State { get; set; }

    /// <summary>
    /// This is a plain property, so changing it does not notify bound views.
    /// </summary>
    public bool RealmIsSsl { get; set; }

    public override string ToString()
    {
        // The string is built again on each call and is not pushed to views when State or
        // PercentCreated change. For example "Station - Running 40% @ host".
        return $"{Name} - {State} {PercentCreated}% @ {RealmHostname}";
    }
}
