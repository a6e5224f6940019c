/*
 * Three ReactiveObject classes form a tree in which a status map holds named groups and each group
 * holds vehicle items. Their plain auto-properties raise no change notifications. Each class
 * overrides ToString to supply display text.
 */
using com.SIMDispatcher.Shared.Models;
using ReactiveUI;

namespace com.SIMDispatcher.Client.Wpf.Models;

public class Statusmap : ReactiveObject
{
    /// <summary>
    /// Description
    /// </summary>
    public string? Description { get; set; }
    /// <summary>
    /// Display option
    /// </summary>
    public StatuspageDisplayOption DisplayOption { get; set; }
    /// <summary>
    /// Id
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Name
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Groups
    /// </summary>
    public List<StatusmapGroup> Groups { get; set; } = [];
    /// <summary>
    /// Sortnumber
    /// </summary>
    public int SortNumber { get; set; }

    public override string ToString()
    {
        // A null name is shown as an empty string.
        return Name ?? "";
    }
}

public class StatusmapGroup : ReactiveObject
{
    /// <summary>
    /// Starts as an empty list, so the item count in ToString works on a new group.
    /// </summary>
    public List<StatusmapGroupItem> Items { get; set; } = [];
    public string Name { get; set; }
    public StatusmapGroup(string name)
    {
        Name = name;
    }
    public override string ToString()
    {
        // For example, a group "North" with 3 items shows as "North (3 items)".
        return $"{Name} ({Items.Count} items)";
    }
}

public class StatusmapGroupItem : ReactiveObject
{
    public Vehicle Vehicle { get; set; }
    public override string ToString()
    {
        // The text comes entirely from the vehicle, which formats as its unit followed by the
        // status number in brackets.
        return Vehicle.ToString();
    }
}
