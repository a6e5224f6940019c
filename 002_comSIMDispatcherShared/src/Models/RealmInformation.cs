/*
 * Holds a realm's usage, response time in milliseconds, country, name and hostname, without the
 * REST service that Realm carries.
 */
namespace com.SIMDispatcher.Shared.Models;

public class RealmInformation
{
    public int Id { get; set; }

    public RealmUsage Usage { get; set; }

    public int ResponseTimeMs { get; set; }

    public Country Country { get; set; }

    public string Name { get; set; }

    public string Hostname { get; set; }

    public bool IsPtr { get; set; }
}
