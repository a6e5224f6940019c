/*
 * Applies an update to an existing call in place, copying only state, accept time, connected
 * workplace number and hold flag; every other field keeps its value.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class IncomingCallExtensions
{
    public static void Update(this IncomingCall current, IncomingCall updateWith)
    {
        current.State = updateWith.State;
        current.CallAcceptOn = updateWith.CallAcceptOn;
        current.WorkplaceConnectedNumber = updateWith.WorkplaceConnectedNumber;
        current.WasOnHold = updateWith.WasOnHold;
    }
}
