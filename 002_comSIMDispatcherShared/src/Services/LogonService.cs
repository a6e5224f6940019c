/*
 * Keeps a user logged in against the server and relays its push messages as events. The
 * constructor configures the bridge with the base URL, builds a token-authorised user hub and an
 * anonymous broadcast hub, maps their push messages to events, and starts two one-shot timers that
 * re-arm themselves one second after each run. The token timer calls the private LoginAsync, which
 * refreshes or renews the token once it nears expiry; the watchkeeper timer restarts dropped hubs
 * and reports connection changes. BearerToken, accessTokenValidUntil, the stored credentials and
 * loginResets are shared by both timers and by the public login and logout calls.
 */
using System.Text.Json;
using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Options;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Sentry;
using Serilog;
using GARVAZA.Shared.Interfaces;
using Timer = System.Threading.Timer;

namespace com.SIMDispatcher.Shared.Services;

public class LogonService : IDisposable
{
    /// <summary>
    /// Encrypts the password with AES before it is stored; the encrypted value, not the plain text,
    /// is what LoginByUsernameAsync sends.
    /// </summary>
    private readonly ICryptoService cryptoService;
    private readonly string serverHubPath;
    private readonly int serverPort;
    private readonly bool serverSsl;
    /// <summary>
    /// Both timers have an infinite period and are re-armed only at the end of their callback, so a
    /// run never overlaps the previous one.
    /// </summary>
    private readonly Timer tmHubWatchkeeper;
    private readonly Timer tmTokenRefresh;
    private readonly HubConnection userHub;
    private readonly HubConnection broadcastHub;
    /// <summary>
    /// Null while logged out; each successful login sets it to five minutes ahead, whatever
    /// lifetime the server gives the token.
    /// </summary>
    private DateTime? accessTokenValidUntil;
    /// <summary>
    /// Kept so the token timer can log in again by username after a failed refresh or an expired
    /// token; ResetLoginAsync clears both.
    /// </summary>
    private string loginUsername;
    private string loginPassword;

    /// <summary>
    /// Counts the resets of the login, so a login that was under way during a logout or another
    /// login does not restore its result afterwards.
    /// </summary>
    private int loginResets;

    /// <summary>
    /// Starts true, so the first watchkeeper run that finds the broadcast hub connected raises
    /// ConnectionStateChanged with false.
    /// </summary>
    public bool IsDisconnected { get; set; } = true;

    public LogonService(IOptions<LogonOptions> options, ILogonBridge bridge, ICryptoService cryptoService)
    {
        // Initialises the Sentry SDK in global mode with automatic session tracking for the whole
        // process.
        SentrySdk.Init(e =>
        {
            // Disabled unless a DSN is given through the SENTRY_DSN environment variable.
            e.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "";
            e.Debug = false;
            e.AutoSessionTracking = true;
            e.IsGlobalModeEnabled = true;
        });
        Bridge = bridge;
        this.cryptoService = cryptoService;
        ServerAdress = options.Value.ServerAdress;
        serverPort = options.Value.ServerPort;
        serverSsl = options.Value.ServerSsl;
        serverHubPath = options.Value.ServerHubPath;
        Language = options.Value.Language;

        Bridge.SetService(this);
        Bridge.Initialize(ServerUri + "/api");
        Bridge.PatchHeader("Accept-Language", Language);

        userHub = new HubConnectionBuilder()
            .WithUrl(ServerUriHub + "/user", connection =>
            {
                // Read on every connection start, so a restart after a refresh uses the current
                // token, and a null token once logged out.
                connection.AccessTokenProvider = () => Task.FromResult(BearerToken);
            })
            .ConfigureLogging(logging => logging.SetMinimumLevel(LogLevel.Information))
            .Build();
        // The client pings every 4 seconds and treats the connection as lost after 11 seconds
        // without any message from the server.
        userHub.KeepAliveInterval = TimeSpan.FromSeconds(4);
        userHub.ServerTimeout = TimeSpan.FromSeconds(11);
        // No token provider here, so the broadcast hub connects and receives session pushes even
        // while nobody is logged in.
        broadcastHub = new HubConnectionBuilder()
            .WithUrl(ServerUriHub + "/broadcast")
            .ConfigureLogging(logging => logging.SetMinimumLevel(LogLevel.Information))
            .Build();
        broadcastHub.KeepAliveInterval = TimeSpan.FromSeconds(4);
        broadcastHub.ServerTimeout = TimeSpan.FromSeconds(11);

        broadcastHub.On<Session>("Push_Session", session => ReceivedSession?.Invoke(this, new ReceivedSessionEventArgs
        {
            Session = session
        }));
        broadcastHub.On<int>("Push_SessionDelete", sessionId => ReceivedSessionDelete?.Invoke(this, new ReceivedSessionDeleteEventArgs
        {
            SessionId = sessionId
        }));
        // The user hub forwards the same session messages to the same events as the broadcast hub,
        // so subscribers need not know which hub delivered them.
        userHub.On<Session>("Push_Session", session => ReceivedSession?.Invoke(this, new ReceivedSessionEventArgs
        {
            Session = session
        }));
        userHub.On<int>("Push_SessionDelete", sessionId => ReceivedSessionDelete?.Invoke(this, new ReceivedSessionDeleteEventArgs
        {
            SessionId = sessionId
        }));
        userHub.On<int>("Push_SessionJoinRequested", sessionId => ReceivedSessionJoinRequested?.Invoke(this, new ReceivedSessionJoinRequestedEventArgs
        {
            SessionId = sessionId
        }));
        userHub.On("Push_SessionLeaved", () => ReceivedSessionLeaved?.Invoke(this, EventArgs.Empty));
        userHub.On<Friend>("Push_Friend", friend => ReceivedFriend?.Invoke(this, new ReceivedFriendEventArgs
        {
            Friend = friend
        }));
        userHub.On<int>("Push_FriendDelete", friendId => ReceivedFriendDelete?.Invoke(this, new ReceivedFriendDeleteEventArgs
        {
            FriendId = friendId
        }));
        userHub.On<Friendrequest>("Push_Friendrequest", friendrequest => ReceivedFriendrequest?.Invoke(this, new ReceivedFriendrequestEventArgs
        {
            Friendrequest = friendrequest
        }));
        userHub.On<int>("Push_FriendrequestDelete", friendrequestId => ReceivedFriendrequestDelete?.Invoke(this, new ReceivedFriendrequestDeleteEventArgs
        {
            FriendrequestId = friendrequestId
        }));
        // Only logs the close; no automatic reconnect is configured, so restarting is left to the
        // watchkeeper timer.
        userHub.Closed += exception =>
        {
            if (exception != null)
            {
                Log.Information("LogonService UserHub: " + exception.Message);
            }

            return Task.CompletedTask;
        };

        // Due time zero fires each callback once at once on a thread-pool thread; the callback
        // itself schedules the next run.
        tmTokenRefresh = new(TmTokenRefresh_DoWork, null, TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        tmHubWatchkeeper = new(TmHubWatchkeeper_DoWork, null, TimeSpan.Zero, Timeout.InfiniteTimeSpan);
    }

    public string ServerAdress { get; }
    public string BearerToken { get; private set; }
    public ILogonBridge Bridge { get; }
    public bool ForceRefreshToken { get; set; }
    public string Language { get; init; }
    public string ServerUri => $"{(serverSsl ? "https" : "http")}://{ServerAdress}:{serverPort}";
    public string ServerUriHub => ServerUri + serverHubPath;
    public User User { get; private set; }
    public UserSettings UserSettings { get; private set; }

    public void Dispose()
    {
        // Timers are disposed first; a callback still running then hits ObjectDisposedException on
        // Change and stops re-arming.
        tmTokenRefresh?.Dispose();
        tmHubWatchkeeper?.Dispose();
        broadcastHub?.DisposeAsync();
        userHub?.DisposeAsync();
    }

    public event AuthHeaderChangedEventHandler AuthHeaderChanged;
    public event ConnectionStateChangedEventHandler ConnectionStateChanged;
    public event FriendDeleteEventHandler ReceivedFriendDelete;
    public event FriendEventHandler ReceivedFriend;
    public event FriendrequestDeleteEventHandler ReceivedFriendrequestDelete;
    public event FriendrequestEventHandler ReceivedFriendrequest;
    public event LoggedInEventHandler LoggedIn;
    public event LoggedOutEventHandler LoggedOut;
    public event RequestedNewSessionEventHandler RequestedNewSession;
    public event SessionDeleteEventHandler ReceivedSessionDelete;
    public event SessionEventHandler ReceivedSession;
    public event SessionJoinRequestedEventHandler ReceivedSessionJoinRequested;
    public event SessionLeavedEventHandler ReceivedSessionLeaved;

    /// <summary>
    /// Wraps any exception in a ClientError localised with the service language; callers either
    /// throw it or discard it.
    /// </summary>
    public ClientError HandleException(Exception ex)
    {
        return new ClientError(ex, Language);
    }

    public async Task CreateNewSessionAsync(int commandcenterId, int realmCountry, int reduceMissionload, DateTime gametimeStart)
    {
        // RequestedNewSession fires only after the post completes; an exception from the bridge
        // propagates and no event is raised.
        await Bridge.SessionPostAsync(commandcenterId, realmCountry, reduceMissionload, gametimeStart, false);
        RequestedNewSession?.Invoke(this, EventArgs.Empty);
    }

    public async Task LoginAsync(string username, string password)
    {
        // Resetting first means blank credentials leave the service logged out and an older login
        // still under way discards its result.
        await ResetLoginAsync();
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        loginUsername = username;
        loginPassword = cryptoService.EncryptWithAes(password);
        // With user interaction set, login errors reach the caller instead of being swallowed as
        // on timer runs.
        await LoginAsync(true);
    }

    public async Task LogoutAsync()
    {
        try
        {
            await ResetLoginAsync();
            // Raised even when nobody was logged in; when a user was set, ResetLoginAsync has
            // already raised LoggedOut once, so it arrives twice.
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }
        catch (ClientError)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw HandleException(ex);
        }
    }

    public async Task SaveUserSettingsAsync()
    {
        try
        {
            // Defaults are created when settings were never loaded; errors are swallowed, so a
            // failed save is not reported to the caller.
            UserSettings ??= new UserSettings();
            await Bridge.AccountSettingsPostAsync(UserSettings);
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    private async Task LoadUserSettingsAsync()
    {
        try
        {
            // The server may answer with no settings, which become defaults; on failure
            // UserSettings keeps its previous value, possibly null.
            UserSettings = await Bridge.AccountSettingsGetAsync();
            UserSettings ??= new UserSettings();
        }
        catch (ClientError)
        {
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    private async Task LoginAsync(bool userInteraction = false)
    {
        try
        {
            // Nothing is stored while logged out, so timer ticks are no-ops until the public
            // LoginAsync sets a username.
            if (string.IsNullOrWhiteSpace(loginUsername))
            {
                return;
            }

            // Skips while over 60 seconds remain unless a refresh is forced: a login at t=0 is
            // valid until t+300 s, so ticks do nothing until t+240 s.
            if (!ForceRefreshToken && accessTokenValidUntil.HasValue && (accessTokenValidUntil.Value - DateTime.UtcNow).TotalSeconds > 60)
            {
                return;
            }

            // Snapshot of the reset counter; if a logout or new login happens during the awaits
            // below, the counts differ and the result is dropped.
            var resets = loginResets;
            LoginResult loginResult;
            // A null expiry compares false, so an expired or missing token always means a username
            // login; a failed refresh also falls back to one.
            if (accessTokenValidUntil > DateTime.UtcNow)
            {
                try
                {
                    loginResult = await AccessTokenRefreshAsync();
                }
                catch
                {
                    loginResult = await LoginByUsernameAsync();
                }
            }
            else
            {
                loginResult = await LoginByUsernameAsync();
            }

            if (resets != loginResets)
            {
                return;
            }

            // No token before this call marks a first login, which loads settings and raises
            // LoggedIn; plain refreshes do neither.
            var isNewLogin = string.IsNullOrWhiteSpace(BearerToken);
            User = loginResult.User;
            SetBearerToken(loginResult.AccessToken);
            accessTokenValidUntil = DateTime.UtcNow.AddMinutes(5);

            // The user hub needs the token just set, so it is started only after SetBearerToken.
            if (userHub.State.Equals(HubConnectionState.Disconnected))
            {
                await userHub.StartAsync();
            }

            if (isNewLogin)
            {
                // Settings are loaded before LoggedIn so handlers find them in place.
                await LoadUserSettingsAsync();
                LoggedIn?.Invoke(this, EventArgs.Empty);
            }

            // A forced refresh of an existing login raises LoggedIn again so subscribers reload
            // with the new token.
            if (ForceRefreshToken && !isNewLogin)
            {
                LoggedIn?.Invoke(this, EventArgs.Empty);
            }

            ForceRefreshToken = false;
        }
        catch (ClientError e)
        {
            // These codes clear the login so the timer stops retrying; other errors keep the
            // credentials and the next tick, a second later, tries again.
            switch (e.Code)
            {
                case Errorcode.UserNotExisting:
                case Errorcode.AccountLocked:
                case Errorcode.ClientVersionOutdated:
                    await ResetLoginAsync();
                    break;
            }

            // Timer runs pass false, so their errors end here and the timer keeps running.
            if (userInteraction)
            {
                throw;
            }
        }
        catch (Exception ex)
        {
            var httpRequestError = HandleException(ex);
            if (userInteraction)
            {
                throw httpRequestError;
            }
        }
    }

    private async Task ResetLoginAsync()
    {
        // Incremented before any await, so a login awaiting the server sees the changed count and
        // discards its result.
        Interlocked.Increment(ref loginResets);
        // The user hub is stopped before the token is cleared, while it still runs with the old
        // credentials.
        await userHub.StopAsync();

        // LoggedOut is raised here only when a user was actually set, so a reset before a first
        // login stays silent.
        var loggedOut = User != null;
        User = null;
        SetBearerToken();
        accessTokenValidUntil = null;
        loginUsername = null;
        loginPassword = null;
        ForceRefreshToken = false;

        if (loggedOut)
        {
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }
    }

    private void SetBearerToken(string bearerToken = null)
    {
        BearerToken = bearerToken;
        // A null or blank token yields null, which the bridge receives to drop the header;
        // otherwise the value is "Bearer " plus the token.
        var authorizationValue = !string.IsNullOrWhiteSpace(bearerToken) ? "Bearer " + bearerToken : null;
        Bridge.PatchHeader("Authorization", authorizationValue);
        // Carries the same value sent to the bridge, so other consumers can mirror the
        // Authorization header.
        AuthHeaderChanged?.Invoke(this, new AuthHeaderChangedEventArgs
        {
            Value = authorizationValue
        });
    }

    private async void TmHubWatchkeeper_DoWork(object state)
    {
        try
        {
            // Restarts the broadcast hub whenever it is disconnected, logged in or not; a state
            // such as Connecting is left alone.
            if (broadcastHub.State.Equals(HubConnectionState.Disconnected))
            {
                await broadcastHub.StartAsync();
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            // Any state other than Connected counts as disconnected; the event fires only on a
            // change and before IsDisconnected is updated, so handlers reading the property still
            // see the old state.
            var isDisconnected = !broadcastHub.State.Equals(HubConnectionState.Connected);
            if (!IsDisconnected.Equals(isDisconnected))
            {
                ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs
                {
                    IsDisconnected = isDisconnected
                });
                IsDisconnected = isDisconnected;
            }
        }

        try
        {
            // The user hub is restarted only while a token exists and has not expired, so it stays
            // down after a logout.
            if (!string.IsNullOrWhiteSpace(BearerToken) && accessTokenValidUntil > DateTime.UtcNow)
            {
                if (userHub.State.Equals(HubConnectionState.Disconnected))
                {
                    await userHub.StartAsync();
                }
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }

        // A service disposed meanwhile leaves its timer stopped.
        try
        {
            // Re-arming one second after this run finishes gives at most one check in flight.
            tmHubWatchkeeper.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private async void TmTokenRefresh_DoWork(object state)
    {
        // The private LoginAsync called without user interaction catches its own errors, so the
        // re-arm below is reached after a failed login too.
        await LoginAsync();
        // Null-conditional because the first callback can run before the constructor has assigned
        // the field; a service disposed meanwhile leaves the timer stopped.
        try
        {
            tmTokenRefresh?.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private async Task<LoginResult> AccessTokenRefreshAsync()
    {
        return await Bridge.AccountUserAccessTokenGetAsync();
    }

    private async Task<LoginResult> LoginByUsernameAsync()
    {
        // Sends the encrypted password, a fixed client version string, the OS version and a client
        // name; the server can reject the version with ClientVersionOutdated, which resets the
        // login.
        return await Bridge.AccountUserAccessTokenPostAsync(loginUsername, loginPassword, "3.3.1", Environment.OSVersion.ToString(), "SIM Dispatcher Windows PC");
    }

    #region Nested types

    /// <summary>
    /// Event payloads are init-only, so one handler cannot change what later subscribers of the
    /// same event receive.
    /// </summary>
    public class ReceivedSessionEventArgs : EventArgs
    {
        public Session Session { get; init; }
    }

    public class ReceivedSessionDeleteEventArgs : EventArgs
    {
        public int SessionId { get; init; }
    }

    public class ReceivedSessionJoinRequestedEventArgs : EventArgs
    {
        public int SessionId { get; init; }
    }

    public class ReceivedFriendEventArgs : EventArgs
    {
        public Friend Friend { get; init; }
    }

    public class ReceivedFriendDeleteEventArgs : EventArgs
    {
        public int FriendId { get; init; }
    }

    public class ReceivedFriendrequestEventArgs : EventArgs
    {
        public Friendrequest Friendrequest { get; init; }
    }

    public class ReceivedFriendrequestDeleteEventArgs : EventArgs
    {
        public int FriendrequestId { get; init; }
    }

    /// <summary>
    /// Holds the new state; it is raised only when the state differs from the previous check.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public bool IsDisconnected { get; init; }
    }

    public class AuthHeaderChangedEventArgs : EventArgs
    {
        /// <summary>
        /// "Bearer " plus the token, or null after a logout or reset.
        /// </summary>
        public string Value { get; init; }
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Each delegate pairs the sender with its own args type; handlers run on whichever thread
    /// raised the event, such as a timer or hub callback.
    /// </summary>
    public delegate void AuthHeaderChangedEventHandler(object sender, AuthHeaderChangedEventArgs e);

    public delegate void ConnectionStateChangedEventHandler(object sender, ConnectionStateChangedEventArgs e);

    public delegate void FriendDeleteEventHandler(object sender, ReceivedFriendDeleteEventArgs e);

    public delegate void FriendEventHandler(object sender, ReceivedFriendEventArgs e);

    public delegate void FriendrequestDeleteEventHandler(object sender, ReceivedFriendrequestDeleteEventArgs e);

    public delegate void FriendrequestEventHandler(object sender, ReceivedFriendrequestEventArgs e);

    /// <summary>
    /// LoggedIn, LoggedOut, RequestedNewSession and SessionLeaved carry no data and receive
    /// EventArgs.Empty.
    /// </summary>
    public delegate void LoggedInEventHandler(object sender, EventArgs e);

    public delegate void LoggedOutEventHandler(object sender, EventArgs e);

    public delegate void RequestedNewSessionEventHandler(object sender, EventArgs e);

    public delegate void SessionDeleteEventHandler(object sender, ReceivedSessionDeleteEventArgs e);

    public delegate void SessionEventHandler(object sender, ReceivedSessionEventArgs e);

    public delegate void SessionJoinRequestedEventHandler(object sender, ReceivedSessionJoinRequestedEventArgs e);

    public delegate void SessionLeavedEventHandler(object sender, EventArgs e);

    #endregion
}
