/*
 * Defines SignalR connection timing in seconds and the names of the methods for server-to-client
 * pushes. Each push name's value equals its identifier. Names are grouped by the entity they
 * carry, and a Delete suffix marks removal events.
 */
namespace com.SIMDispatcher.Shared.Consts;

public static class SignalRConsts
{
    /// <summary>
    /// The 11-second timeout is about 2.75 keep-alive intervals of 4 seconds, so keep-alives sent
    /// at 4 and 8 seconds both fall inside it.
    /// </summary>
    public const int KeepAliveIntervalSeconds = 4;
    public const int ServerTimeoutSeconds = 11;


    /// <summary>
    /// Sender and receiver must use exactly these strings, because SignalR matches handlers by
    /// method name and a push under any other name reaches no handler.
    /// </summary>
    public const string Push_Session = "Push_Session";
    public const string Push_SessionDelete = "Push_SessionDelete";
    public const string Push_SessionJoinRequested = "Push_SessionJoinRequested";
    public const string Push_SessionLeaved = "Push_SessionLeaved";

    public const string Push_Friend = "Push_Friend";
    public const string Push_FriendDelete = "Push_FriendDelete";
    public const string Push_Friendrequest = "Push_Friendrequest";
    public const string Push_FriendrequestDelete = "Push_FriendrequestDelete";

    /// <summary>
    /// Pushes for the game clock, the game speed and a reduced mission load in a running session.
    /// </summary>
    public const string Push_Gametime = "Push_Gametime";
    public const string Push_Gamespeed = "Push_Gamespeed";
    public const string Push_ReduceMissionload = "Push_ReduceMissionload";

    public const string Push_Access = "Push_Access";

    /// <summary>
    /// Incoming and outgoing calls each have a push for creation or change and a separate Delete
    /// push for removal.
    /// </summary>
    public const string Push_IncomingCall = "Push_IncomingCall";
    public const string Push_IncomingCallDelete = "Push_IncomingCallDelete";
    public const string Push_OutgoingCall = "Push_OutgoingCall";
    public const string Push_OutgoingCallDelete = "Push_OutgoingCallDelete";

    public const string Push_Notification = "Push_Notification";

    public const string Push_Operation = "Push_Operation";
    public const string Push_OperationDelete = "Push_OperationDelete";

    public const string Push_OperationMessage = "Push_OperationMessage";

    public const string Push_OperationRessource = "Push_OperationRessource";

    public const string Push_Workplace = "Push_Workplace";
    public const string Push_WorkplaceStatus = "Push_WorkplaceStatus";
    public const string Push_WorkplaceDelete = "Push_WorkplaceDelete";

    /// <summary>
    /// This name is separate from Push_SessionDelete above, and a client listening for one does not
    /// receive the other.
    /// </summary>
    public const string Push_SessionDeleted = "Push_SessionDeleted";

    public const string Push_RadiogroupBroadcast = "Push_RadiogroupBroadcast";

    public const string Push_RadiogroupBlock = "Push_RadiogroupBlock";

    public const string Push_UnitDispatchCounter = "Push_UnitDispatchCounter";
    public const string Push_UnitInSuggestion = "Push_UnitInSuggestion";
    public const string Push_UnitPosition = "Push_UnitPosition";

    public const string Push_UnitDetails = "Push_UnitDetails";

    public const string Push_IntercomMessageWriting = "Push_IntercomMessageWriting";
    public const string Push_IntercomMessageSend = "Push_IntercomMessageSend";

    public const string Push_DispatchMessage = "Push_DispatchMessage";
}
