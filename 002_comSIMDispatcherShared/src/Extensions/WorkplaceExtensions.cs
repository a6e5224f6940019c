/*
 * Copies the status and the last ping time from a newer Workplace onto an existing one and leaves
 * every other field unchanged.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class WorkplaceExtensions
{
    public static void Update(this Workplace current, Workplace updateWith)
    {
        current.Status = updateWith.Status;
        current.LastPingUtcOn = updateWith.LastPingUtcOn;
    }
}
