/*
 * A phone book entry with a required number, an optional name and optional mission and Poi ids.
 */
namespace com.SIMDispatcher.Shared.Models;

public class PhoneBookEntry
{
    public string? Name { get; set; }
    public required string Number { get; set; }
    public bool IsServerOnly { get; set; }
    public int? MissionId { get; set; }
    public int? PoiId { get; set; }

    /// <summary>
    /// IsServerOnly is derived rather than passed in: it is true exactly when a missionId is given,
    /// e.g. CreateInstance("555", missionId: 4) is server-only.
    /// </summary>
    public static PhoneBookEntry CreateInstance(string number, string? name = null, int? missionId = null,
        int? poiId = null)
    {
        return new PhoneBookEntry
        {
            Name = name, Number = number, IsServerOnly = missionId != null, MissionId = missionId,
            PoiId = poiId
        };
    }
}
