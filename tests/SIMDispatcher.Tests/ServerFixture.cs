using System.Net;
using System.Net.Sockets;
using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Options;
using com.SIMDispatcher.Shared.Services;
using GARVAZA.Shared.Extensions;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SIMDispatcher.Server;

namespace SIMDispatcher.Tests;

/// <summary>
/// Runs the stand-in of the game's servers (stubs/Server) in-process on free loopback ports and
/// wires clients the way 001's ServiceCollectionExtension and RealmService do.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    private int users;

    public WebApplication App { get; private set; } = null!;
    public Store Store => App.Services.GetRequiredService<Store>();
    public int LogonPort { get; private set; }
    public int RealmPort { get; private set; }

    public async Task InitializeAsync()
    {
        var probes = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
        Array.ForEach(probes, p => p.Start());
        (LogonPort, RealmPort) = (((IPEndPoint)probes[0].LocalEndpoint).Port, ((IPEndPoint)probes[1].LocalEndpoint).Port);
        Array.ForEach(probes, p => p.Stop());
        App = StubServer.Build([$"--LogonPort={LogonPort}", $"--RealmPort={RealmPort}"]);
        await App.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
    }

    /// <summary>A new player: registered with the AES text of the password, as LoginViewModel
    /// does, and logged in through LogonService (LoggedIn comes after the settings are
    /// loaded).</summary>
    public async Task<Player> LoginAsync()
    {
        var player = Player.Create(LogonPort, $"user{Interlocked.Increment(ref users)}");
        await player.BroadcastHubConnectedAsync();
        var crypto = player.Services.GetRequiredService<ICryptoService>();
        await player.Logon.Bridge.AccountRegisterPostAsync(player.Username, player.Username + "@example.org", "Erika", "Muster", crypto.EncryptWithAes(player.Password));
        var loggedIn = Signal(out var set);
        player.Logon.LoggedIn += (_, _) => set();
        await player.Logon.LoginAsync(player.Username, player.Password);
        await loggedIn;
        return player;
    }

    /// <summary>Another client of an existing account, logged in as LoginViewModel.Signin does
    /// (LoggedIn comes after the settings are loaded).</summary>
    public async Task<Player> SignInAsync(string username, string password)
    {
        var player = Player.Create(LogonPort, username);
        await player.BroadcastHubConnectedAsync();
        var loggedIn = Signal(out var set);
        player.Logon.LoggedIn += (_, _) => set();
        await player.Logon.LoginAsync(username, password);
        await loggedIn;
        return player;
    }

    /// <summary>Reads the server's own state under its gate: for what the server tells a user
    /// only outside the API (a mail) or records without answering.</summary>
    public async Task<T> ReadStoreAsync<T>(Func<Store, T> read)
    {
        await Store.Gate.WaitAsync();
        try
        {
            return read(Store);
        }
        finally
        {
            Store.Gate.Release();
        }
    }

    /// <summary>A loopback port nothing listens on (a server that is down).</summary>
    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Only a test may give a licence: it sets the flag on the server's own user.</summary>
    public async Task GrantFullversionAsync(Player player)
    {
        await Store.Gate.WaitAsync();
        try
        {
            Store.Users.Single(u => u.Id == player.Logon.User.Id).Fullversion = true;
        }
        finally
        {
            Store.Gate.Release();
        }
    }

    /// <summary>A licensed player who set up a commandcenter (one POI, radio group, unit and
    /// keyword), created a session, joined it, and opened the realm the way RealmService does
    /// (RealmBridge on the session's RealmHostname, session hub started).</summary>
    public async Task<Player> OpenSessionAsync()
    {
        var player = await LoginAsync();
        await GrantFullversionAsync(player);
        var bridge = player.Logon.Bridge;
        var cc = player.CommandcenterId = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Leitstelle Test");
        player.PoiId = await bridge.PoiPostAsync(cc, new Poi { Name = "Rettungswache 1", Category = PoiCategory.Rettungswache, Lat = 51.5, Lng = 10.5, GermanGenus = "die" });
        player.RadiogroupId = await bridge.RadiogroupPostAsync(cc, new Radiogroup { Name = "Kanal 1", CommandcenterCallsign = "Leitstelle", IsActive = true });
        player.UnitId = await bridge.UnitPostAsync(cc, new Unit { Callsign = "RTW 1/83-1", CallsignVerbal = "Rotkreuz 1/83-1", CallsignGps = "", Category = UnitCategory.RTW, PoiId = player.PoiId, RadiogroupId = player.RadiogroupId, Equipments = [], Dutyperiods = [] });
        player.KeywordId = await bridge.KeywordPostAsync(cc, new Keyword { Name = "RD 1", DispatchGroups = "", RequiredEquipment = [], Tasks = [] });

        var created = Signal<Session>(out var set);
        player.Logon.ReceivedSession += (_, e) => set(e.Session);
        await player.Logon.CreateNewSessionAsync(cc, 1, 0, new DateTime(2024, 5, 1, 8, 0, 0));
        var session = await created;
        await bridge.SessionJoinPostAsync(session.Id);
        await OpenRealmAsync(player, session.Id);
        return player;
    }

    /// <summary>A second licensed player in the host's session: the host opens it to everyone
    /// (OverviewViewModel's SessionAccess setter), the player joins it from the session list
    /// (SessionsViewModel.OpenSession) and opens the realm as RealmService does.</summary>
    public async Task<Player> JoinSessionAsync(Player host)
    {
        await host.Realm.GamePostAsync(access: SessionAccess.Public);
        var player = await LoginAsync();
        await GrantFullversionAsync(player);
        await player.Logon.Bridge.SessionJoinPostAsync(host.Session.Id);
        await OpenRealmAsync(player, host.Session.Id);
        return player;
    }

    /// <summary>As RealmService.InitializeAsync and StartRealmtimeSyncAsync do it.</summary>
    private static async Task OpenRealmAsync(Player player, int sessionId)
    {
        var session = player.Session = (await player.Logon.Bridge.SessionGetAsync(sessionId))!;
        player.Realm = new RealmBridge(new RestService(), player.Logon);
        player.Realm.Initialize(session.RealmIsSsl ? $"https://{session.RealmHostname}/api" : $"http://{session.RealmHostname}/api");
        player.Realm.PatchHeader("Accept-Language", player.Logon.Language);
        player.Realm.PatchHeader("Authorization", $"Bearer {player.Logon.BearerToken}");
        player.Hub = new HubConnectionBuilder()
            .WithUrl(session.RealmIsSsl ? $"https://{session.RealmHostname}/hubs/session" : $"http://{session.RealmHostname}/hubs/session", connection =>
            {
                connection.AccessTokenProvider = () => Task.FromResult(player.Logon.BearerToken)!;
            })
            .Build();
        await player.Hub.StartAsync();
        // The server puts the connection into its session's group only after the handshake that
        // StartAsync waits for; it answers a first call (here to no method) after that.
        await Assert.ThrowsAsync<Microsoft.AspNetCore.SignalR.HubException>(() => player.Hub.InvokeAsync("Ready"));
    }

    /// <summary>A task that completes when set is called (or fails after the timeout).</summary>
    public static Task Signal(out Action set)
    {
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        set = () => done.TrySetResult();
        return done.Task.WaitAsync(Timeout);
    }

    public static Task<T> Signal<T>(out Action<T> set)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        set = x => done.TrySetResult(x);
        return done.Task.WaitAsync(Timeout);
    }

    /// <summary>The arguments of the next push of the method on the hub that matches.</summary>
    public static Task<object?[]> Next(HubConnection hub, string method, Type[] types, Func<object?[], bool>? match = null)
    {
        var pushed = Signal<object?[]>(out var set);
        hub.On(method, types, (args, _) =>
        {
            if (match == null || match(args))
            {
                set(args);
            }

            return Task.CompletedTask;
        }, null!);
        return pushed;
    }
}

/// <summary>One client: its own service provider (as 001 wires it) and, in a session, the realm
/// bridge and session hub.</summary>
public sealed class Player : IAsyncDisposable
{
    // The client's development key and IV, which the stand-in uses for passwords it sets.
    private const string Key = "UDAQUr3rXpWy2zrdkL3RBlfRpSOxyxRqIU464FrJbuc=";
    private const string Iv = "aqZI5p2UiOdUT2rrbHLoDg==";

    private Player(ServiceProvider services, string username)
    {
        Services = services;
        Username = username;
        Logon = services.GetRequiredService<LogonService>();
    }

    public ServiceProvider Services { get; }
    public LogonService Logon { get; }
    public string Username { get; }
    public string Password => "Passwort-" + Username;
    public int CommandcenterId { get; set; }
    public int PoiId { get; set; }
    public int RadiogroupId { get; set; }
    public int UnitId { get; set; }
    public int KeywordId { get; set; }
    public Session Session { get; set; } = null!;
    public RealmBridge Realm { get; set; } = null!;
    public HubConnection Hub { get; set; } = null!;

    public static Player Create(int logonPort, string username)
    {
        var services = new ServiceCollection();
        services.AddTransient<IRestService, RestService>();
        services.AddCryptoService(options =>
        {
            options.AesKey = Key;
            options.AesIv = Iv;
        });
        services.AddSingleton<ILogonBridge, LogonBridge>();
        services.Configure<LogonOptions>(options =>
        {
            options.ServerAdress = "localhost";
            options.ServerApiPath = "/api";
            options.ServerHubPath = "/hubs";
            options.ServerPort = logonPort;
            options.ServerSsl = false;
            options.Language = "de-DE";
        });
        services.AddSingleton<LogonService>();
        return new Player(services.BuildServiceProvider(), username);
    }

    /// <summary>
    /// LogonService's token timer ticks once at construction and then every second; a tick that
    /// falls into LoginAsync(username, password) logs in a second time, unsynchronised, and both
    /// may start the user hub (the second start throws). Waiting until the watchkeeper has
    /// connected the broadcast hub puts the first tick behind the login.
    /// </summary>
    public async Task BroadcastHubConnectedAsync()
    {
        var connected = ServerFixture.Signal(out var set);
        Logon.ConnectionStateChanged += (_, e) =>
        {
            if (!e.IsDisconnected)
            {
                set();
            }
        };
        if (!Logon.IsDisconnected)
        {
            set();
        }

        await connected;
    }

    /// <summary>Stops the session hub; disposing the provider disposes LogonService (its timers
    /// and hubs).</summary>
    public async ValueTask DisposeAsync()
    {
        if (Hub != null)
        {
            await Hub.DisposeAsync();
        }

        await Services.DisposeAsync();
    }
}
