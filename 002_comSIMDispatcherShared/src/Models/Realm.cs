/*
 * Describes a server realm, pairing its identity and last ping time with the IRestService used to
 * reach it. Id, RunningSince and Country are init-only.
 */
using GARVAZA.Shared.Interfaces;

namespace com.SIMDispatcher.Shared.Models;

public class Realm
{
    public IRestService RestService { get; set; }
    public int Id { get; init; }

    public DateTime RunningSince { get; init; }

    public Country Country { get; init; }

    public string Name { get; set; }

    public string Hostname { get; set; }

    public DateTime LastPingOn { get; set; }

    public bool IsPtr { get; set; }

    public override string ToString()
    {
        return $"{Name} ({Hostname}) [{Country}]";
    }
}
