// Stand-in for the game servers' SignalR hubs (not available here): /hubs/broadcast (anonymous)
// and /hubs/user (bearer token) of the logon server, /hubs/session (bearer token) of the realm
// server. Method names and argument shapes are those 002's LogonService and 001's RealmService
// listen for.
using com.SIMDispatcher.Shared.Models;
using Microsoft.AspNetCore.SignalR;

namespace SIMDispatcher.Server;

/// <summary>Public session list changes (Push_Session, Push_SessionDelete) to everyone.</summary>
public class BroadcastHub : Hub;

/// <summary>Pushes to one user: sessions, friends, friend requests. Counts who is online.</summary>
public class UserHub(Store store) : Hub
{
    public override async Task OnConnectedAsync()
    {
        await Count(1);
    }

    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        await Count(-1);
    }

    private async Task Count(int delta)
    {
        await store.Gate.WaitAsync();
        try
        {
            var id = int.Parse(Context.UserIdentifier!);
            store.Online[id] = store.Online.GetValueOrDefault(id) + delta;
        }
        finally
        {
            store.Gate.Release();
        }
    }
}

/// <summary>
/// The realm's session hub: each connection joins the group of the session its user joined on the
/// logon side. The three client methods are relayed with the sender's workplace.
/// </summary>
public class SessionHub(Store store) : Hub
{
    public static string Group(int sessionId) => "session-" + sessionId;

    public override async Task OnConnectedAsync()
    {
        var (_, sessionId, _) = await WhoAsync();
        if (sessionId == 0)
        {
            throw new HubException(nameof(Errorcode.NoSessionJoined));
        }

        await Groups.AddToGroupAsync(Context.ConnectionId, Group(sessionId));
    }

    /// <summary>Goes to the whole session, the sender included: the client shows its own messages
    /// only from this push (RealmService marks them FromMe by username).</summary>
    public async Task Push_IntercomMessageSend(string text)
    {
        var (user, sessionId, workplace) = await WhoAsync();
        await Clients.Group(Group(sessionId)).SendAsync("Push_IntercomMessageSend", workplace?.Number ?? 0, workplace?.UserShortname ?? "", user.Username, DateTime.Now, text);
    }

    public async Task Push_IntercomMessageWriting(bool isWriting)
    {
        var (user, sessionId, workplace) = await WhoAsync();
        await Clients.OthersInGroup(Group(sessionId)).SendAsync("Push_IntercomMessageWriting", workplace?.Number ?? 0, workplace?.UserShortname ?? "", user.Username, isWriting);
    }

    public async Task Push_UnitInSuggestion(int[] unitIds, bool inSuggestion)
    {
        var (_, sessionId, _) = await WhoAsync(session =>
        {
            foreach (var details in unitIds.Select(id => store.Unitdetails(session, id)).OfType<SessionSyncUnitdetails>())
            {
                details.InSuggestion = inSuggestion;
            }
        });
        await Clients.OthersInGroup(Group(sessionId)).SendAsync("Push_UnitInSuggestion", unitIds, inSuggestion);
    }

    /// <summary>The caller, its session (0 if none) and workplace; change runs on its session
    /// under the store's gate.</summary>
    private async Task<(User User, int SessionId, Workplace? Workplace)> WhoAsync(Action<Session>? change = null)
    {
        await store.Gate.WaitAsync();
        try
        {
            var user = store.Users.First(u => u.Id.ToString() == Context.UserIdentifier);
            var session = store.Sessions.FirstOrDefault(s => s.Id == user.CurrentSessionId);
            if (session != null)
            {
                change?.Invoke(session);
            }

            return (user, session?.Id ?? 0, session == null ? null : store.Realms[session.Id].Workplaces.FirstOrDefault(w => w.UserId == user.Id));
        }
        finally
        {
            store.Gate.Release();
        }
    }
}

/// <summary>Sends pushes from the REST handlers to the hubs' clients.</summary>
public class Push(IHubContext<BroadcastHub> broadcast, IHubContext<UserHub> users, IHubContext<SessionHub> sessions)
{
    public Task ToEveryoneAsync(string method, params object?[] args) => broadcast.Clients.All.SendCoreAsync(method, args);

    public Task ToUsersAsync(IEnumerable<int> userIds, string method, params object?[] args) => users.Clients.Users(userIds.Distinct().Select(id => id.ToString()).ToList()).SendCoreAsync(method, args);

    public Task ToSessionAsync(int sessionId, string method, params object?[] args) => sessions.Clients.Group(SessionHub.Group(sessionId)).SendCoreAsync(method, args);

    /// <summary>Push_Session on the broadcast hub (public sessions) and on the user hub to everyone
    /// who may see the session.</summary>
    public async Task SessionAsync(Store store, Session session)
    {
        if (session.Access == SessionAccess.Public)
        {
            await ToEveryoneAsync("Push_Session", session);
        }

        await ToUsersAsync(store.Users.Where(u => store.CanSee(u, session)).Select(u => u.Id), "Push_Session", session);
    }
}
