// Stand-in for the game servers' databases (not available here): plain in-memory state of the
// logon server (users, tokens, friends, commandcenters and their content, sessions) and of each
// session's realm (workplaces, calls, operations, unit details). One DI singleton; the API takes
// Gate around each request, so the lists need no locks of their own.
using com.SIMDispatcher.Shared.Models;

namespace SIMDispatcher.Server;

public class Store
{
    private readonly Dictionary<string, int> lastIds = [];

    public SemaphoreSlim Gate { get; } = new(1, 1);

    /// <summary>"{RealmHost}:{RealmPort}", given to every session as its RealmHostname.</summary>
    public string RealmHostname { get; init; } = "localhost:5003";

    public List<User> Users { get; } = [];
    /// <summary>User id → password exactly as the client sent it (the AES Base64 text).</summary>
    public Dictionary<int, string> Passwords { get; } = [];
    /// <summary>Bearer token → user id. Renewal adds a token; older ones stay valid.</summary>
    public Dictionary<string, int> Tokens { get; } = [];
    /// <summary>User id → number of open /hubs/user connections.</summary>
    public Dictionary<int, int> Online { get; } = [];
    /// <summary>User id → the code the password reset mail would carry (no mail is sent).</summary>
    public Dictionary<int, string> PasswordResetCodes { get; } = [];
    public Dictionary<int, UserSettings> Settings { get; } = [];
    public List<PersonalAccessToken> PersonalAccessTokens { get; } = [];
    public List<UserReport> Reports { get; } = [];
    public List<Friend> Friends { get; } = [];
    public List<Friendrequest> Friendrequests { get; } = [];
    public Motd? Motd { get; set; }
    /// <summary>Generated game key → its info (none is ever valid).</summary>
    public Dictionary<string, GamekeyInfo> Gamekeys { get; } = [];

    public List<Commandcenter> Commandcenters { get; } = [];
    public List<CommandcenterAdmin> Admins { get; } = [];
    public List<CommandcenterReview> Reviews { get; } = [];
    public Dictionary<Guid, string> HeaderImages { get; } = [];
    public List<Keyword> Keywords { get; } = [];
    public List<Missionload> Missionloads { get; } = [];
    public List<Poi> Pois { get; } = [];
    public List<Radiogroup> Radiogroups { get; } = [];
    public List<Statuspage> Statuspages { get; } = [];
    public List<Unit> Units { get; } = [];

    public List<Session> Sessions { get; } = [];
    /// <summary>Session id → the realm state of that session.</summary>
    public Dictionary<int, Realm> Realms { get; } = [];

    /// <summary>Ids are handed out in order, 1, 2, 3 ... per kind.</summary>
    public int NextId(string kind) => lastIds[kind] = lastIds.GetValueOrDefault(kind) + 1;

    public User? UserByToken(string? token) => token != null && Tokens.TryGetValue(token, out var id) ? Users.FirstOrDefault(u => u.Id == id) : null;

    /// <summary>A unit's state in a session, made on first use as the unit is set up (status 6
    /// when StartWithSatus6, else 2, at its home POI); null for a unit of another commandcenter.</summary>
    public SessionSyncUnitdetails? Unitdetails(Session session, int unitId)
    {
        var unit = Units.FirstOrDefault(u => u.Id == unitId && u.CommandcenterId == session.CommandcenterId);
        var realm = Realms[session.Id];
        if (unit != null && !realm.Unitdetails.ContainsKey(unitId))
        {
            var poi = Pois.FirstOrDefault(p => p.Id == unit.PoiId);
            realm.Unitdetails[unitId] = new SessionSyncUnitdetails { UnitId = unitId, Status = unit.StartWithSatus6 ? UnitStatus.NotOnDuty : UnitStatus.OnDuty, Position = poi == null ? null! : [poi.Lat, poi.Lng] };
        }

        return unit == null ? null : realm.Unitdetails[unitId];
    }

    public bool AreFriends(int userId1, int userId2) => Friends.Any(f => (f.UserId1 == userId1 && f.UserId2 == userId2) || (f.UserId1 == userId2 && f.UserId2 == userId1));

    /// <summary>The friendship as the given user sees it (NotMe* describe the other user).</summary>
    public Friend FriendView(Friend friend, int viewerId)
    {
        var other = Users.FirstOrDefault(u => u.Id == (friend.UserId1 == viewerId ? friend.UserId2 : friend.UserId1));
        return new Friend
        {
            Id = friend.Id,
            UserId1 = friend.UserId1,
            UserId2 = friend.UserId2,
            CreatedOn = friend.CreatedOn,
            NotMeUsername = other?.Username ?? "",
            NotMeState = other == null ? FriendState.Offline : other.CurrentSessionId > 0 ? FriendState.Game : Online.GetValueOrDefault(other.Id) > 0 ? FriendState.Online : FriendState.Offline
        };
    }

    /// <summary>Public sessions, the creator's friends' sessions, and the user's own or joined one.</summary>
    public bool CanSee(User user, Session session) => session.Access == SessionAccess.Public || session.CreatedByUserId == user.Id
        || user.CurrentSessionId == session.Id || (session.Access == SessionAccess.Friends && AreFriends(user.Id, session.CreatedByUserId));
}

/// <summary>The realm side of one session. No simulation runs: only requests change it.</summary>
public class Realm
{
    private DateTime anchorGametime;
    private DateTime anchorUtc = DateTime.UtcNow;

    public Realm(DateTime gametimeStart, int reduceMissionload)
    {
        anchorGametime = gametimeStart;
        ReduceMissionload = reduceMissionload;
    }

    public int Gamespeed { get; private set; } = 1;
    public int ReduceMissionload { get; set; }
    public List<Workplace> Workplaces { get; } = [];
    public List<IncomingCall> IncomingCalls { get; } = [];
    public List<OutgoingCall> OutgoingCalls { get; } = [];
    public List<Operation> Operations { get; } = [];
    public Dictionary<int, SessionSyncUnitdetails> Unitdetails { get; } = [];

    /// <summary>The game clock runs as the client's does: speed 0 stops it, 2..5 run it 8..64 times
    /// as fast, any other speed runs it in real time.</summary>
    public DateTime Gametime => anchorGametime.AddSeconds((DateTime.UtcNow - anchorUtc).TotalSeconds * Factor(Gamespeed));

    public void SetGamespeed(int gamespeed)
    {
        anchorGametime = Gametime;
        anchorUtc = DateTime.UtcNow;
        Gamespeed = gamespeed;
    }

    private static int Factor(int gamespeed) => gamespeed switch { 0 => 0, 2 => 8, 3 => 16, 4 => 32, 5 => 64, _ => 1 };
}
