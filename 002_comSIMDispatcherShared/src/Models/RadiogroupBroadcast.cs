/*
 * Carries one radio group broadcast, with an optional workplace number or unit id and a sender
 * text.
 */
namespace com.SIMDispatcher.Shared.Models;

public class RadiogroupBroadcast
{
    public int RadiogroupId { get; set; }

    public int? FromWorkplaceNumber { get; set; }

    public int? FromUnitId { get; set; }

    public string FromText { get; set; }

    public string? Text { get; set; }
}
