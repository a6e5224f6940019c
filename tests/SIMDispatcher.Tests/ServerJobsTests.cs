/*
 * Runs the client's logon and realm services against in-process logon and realm servers shared by
 * every test of the class through ServerFixture. Each test creates its own players with unique
 * usernames, so tests do not see each other's accounts. Server pushes are awaited through
 * ServerFixture.Signal or ServerFixture.Next, which fail after the fixture's ten-second timeout
 * instead of hanging. The handler or task is always created before the call that causes the push,
 * so a fast push cannot be missed. Each player is disposed with await using, which stops its hubs
 * and timers.
 */
using com.SIMDispatcher.Shared.Models;

namespace SIMDispatcher.Tests;

/// <summary>
/// The server-facing jobs of 002's LogonService, LogonBridge and RealmBridge, run against the
/// stand-in of the game's logon and realm servers (stubs/Server).
/// </summary>
public class ServerJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task Login_SetsUserTokenAndSettings()
    {
        // LoginAsync registers the user and waits for LogonService.LoggedIn.
        await using var player = await server.LoginAsync();

        Assert.Equal(player.Username, player.Logon.User.Username);
        // A newly registered user has no licence until GrantFullversionAsync sets one on the
        // server.
        Assert.False(player.Logon.User.Fullversion);
        Assert.False(string.IsNullOrWhiteSpace(player.Logon.BearerToken));
        // The settings the server holds for the user are loaded at the next login.
        await server.ReadStoreAsync(s => s.Settings[player.Logon.User.Id] = new UserSettings { SoundfileFire = "feuer.wav" });
        // A second client with its own service provider, so the settings come from the server and
        // not from the first client's memory.
        await using var again = await server.SignInAsync(player.Username, player.Password);
        Assert.Equal("feuer.wav", again.Logon.UserSettings.SoundfileFire);
    }

    [Fact]
    public async Task AccessToken_IsRenewedForTheSameUser()
    {
        await using var player = await server.LoginAsync();

        var renewed = await player.Logon.Bridge.AccountUserAccessTokenGetAsync();

        Assert.Equal(player.Logon.User.Id, renewed.User.Id);
        // Renewal must give a different token for the same user id.
        Assert.NotEqual(player.Logon.BearerToken, renewed.AccessToken);
    }

    [Fact]
    public async Task UserSettings_AreSavedAndReadBack()
    {
        await using var player = await server.LoginAsync();
        player.Logon.UserSettings.SoundfileFire = "feuer.wav";
        player.Logon.UserSettings.StatusHexColors = new() { [3] = "#FFCC00" };

        // Read back through the bridge rather than from Logon.UserSettings, so the check covers
        // the server round trip.
        await player.Logon.SaveUserSettingsAsync();
        var read = (await player.Logon.Bridge.AccountSettingsGetAsync())!;

        Assert.Equal("feuer.wav", read.SoundfileFire);
        Assert.Equal("#FFCC00", read.StatusHexColors[3]);
    }

    [Fact]
    public async Task Session_WithLicence_IsCreatedAndPushed()
    {
        await using var player = await server.OpenSessionAsync();

        Assert.Equal(player.CommandcenterId, player.Session.CommandcenterId);
        Assert.Equal(player.Logon.User.Id, player.Session.CreatedByUserId);
        // The session's realm host is the realm port the fixture picked at start.
        Assert.Equal($"localhost:{server.RealmPort}", player.Session.RealmHostname);
        // One player, because OpenSessionAsync joins the session it created.
        Assert.Equal(1, player.Session.CurrentPlayers);
        Assert.Contains((await player.Logon.Bridge.SessionGetAsync())!, s => s.Id == player.Session.Id);
    }

    [Fact]
    public async Task Session_WithoutLicence_IsRefused()
    {
        await using var player = await server.LoginAsync();
        var commandcenterId = await player.Logon.Bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Ohne Lizenz");

        // Without GrantFullversionAsync, both creating and joining are refused with TrialExpired.
        var create = await Assert.ThrowsAsync<ClientError>(() => player.Logon.CreateNewSessionAsync(commandcenterId, 1, 0, DateTime.Now));
        var join = await Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.SessionJoinPostAsync(1));

        Assert.Equal(Errorcode.TrialExpired, create.Code);
        Assert.Equal(Errorcode.TrialExpired, join.Code);
        // Neither a trial nor a game key can unlock the account here: the trial request returns
        // false and the key is rejected with InvalidGamekey.
        Assert.False(await player.Logon.Bridge.AccountTrialPostAsync("hardware"));
        Assert.Equal(Errorcode.InvalidGamekey, (await Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.GamekeyUsePostAsync("KEY-1"))).Code);
    }

    [Fact]
    public async Task Friendrequests_AreAcceptedAndDeclined()
    {
        await using var alice = await server.LoginAsync();
        await using var bob = await server.LoginAsync();
        await using var carol = await server.LoginAsync();

        // Subscribed before the request is posted, so a push that arrives at once still sets the
        // task.
        var requested = ServerFixture.Signal<Friendrequest>(out var setRequested);
        bob.Logon.ReceivedFriendrequest += (_, e) => setRequested(e.Friendrequest);
        await alice.Logon.Bridge.FriendrequestPostAsync(bob.Username);
        var request = await requested;
        Assert.Equal(alice.Username, request.ByUsername);
        Assert.Contains((await bob.Logon.Bridge.FriendrequestGetAsync())!, r => r.Id == request.Id);

        var befriended = ServerFixture.Signal<Friend>(out var setBefriended);
        alice.Logon.ReceivedFriend += (_, e) => setBefriended(e.Friend);
        // Accepting pushes the new Friend to the requester, whose NotMeUsername names the
        // accepting side.
        await bob.Logon.Bridge.FriendrequestAcceptPostAsync(request.Id);
        Assert.Equal(bob.Username, (await befriended).NotMeUsername);
        // Both sides see each other: the accepter's list holds exactly the requester.
        Assert.Equal(alice.Username, Assert.Single((await bob.Logon.Bridge.FriendGetAsync())!).NotMeUsername);

        // A declined request is pushed to its sender as a delete carrying the request's id.
        var withdrawn = ServerFixture.Signal<int>(out var setWithdrawn);
        carol.Logon.ReceivedFriendrequestDelete += (_, e) => setWithdrawn(e.FriendrequestId);
        await carol.Logon.Bridge.FriendrequestPostAsync(bob.Username);
        // Bob accepted Alice's request already, so only Carol's request is still open.
        var declined = Assert.Single((await bob.Logon.Bridge.FriendrequestGetAsync())!);
        await bob.Logon.Bridge.FriendrequestDeclinePostAsync(declined.Id);
        Assert.Equal(declined.Id, await withdrawn);
        Assert.Empty((await bob.Logon.Bridge.FriendrequestGetAsync())!);
        // Declining creates no friendship for the sender.
        Assert.Empty((await carol.Logon.Bridge.FriendGetAsync())!);
    }

    [Fact]
    public async Task Realm_WorkplaceContentAndSync()
    {
        await using var player = await server.OpenSessionAsync();
        // Both handlers are registered before the calls below, because the pushes can arrive
        // before those calls return.
        var pushed = ServerFixture.Next(player.Hub, "Push_Workplace", [typeof(Workplace)]);
        var speed = ServerFixture.Next(player.Hub, "Push_Gamespeed", [typeof(int)]);

        var workplace = await player.Realm.WorkplacePostAsync(1);
        // Speed 2 and public access set on the realm must show up in the sync and in the logon
        // server's session data (checked last).
        await player.Realm.GamePostAsync(2, SessionAccess.Public, null);
        var content = await player.Realm.GameContentGetAsync();
        var sync = await player.Realm.GameSyncGetAsync();

        // A newly taken workplace keeps the requested number, belongs to the caller and has status
        // 1.
        Assert.Equal((1, player.Logon.User.Id, 1), (workplace.Number, workplace.UserId, workplace.Status));
        Assert.Equal(workplace.Number, ((Workplace)(await pushed)[0]!).Number);
        Assert.Equal(2, (await speed)[0]);
        Assert.Equal(player.CommandcenterId, content.Commandcenter.Id);
        Assert.Equal("RTW 1/83-1", Assert.Single(content.Units).Callsign);
        Assert.Equal(player.PoiId, Assert.Single(content.Pois).Id);
        Assert.Equal(player.RadiogroupId, Assert.Single(content.Radiogroups).Id);
        Assert.Equal(player.KeywordId, Assert.Single(content.Keywords).Id);
        Assert.Equal(2, sync.Gamespeed);
        // Game time starts at the start time OpenSessionAsync passed to CreateNewSessionAsync and
        // does not go back.
        Assert.True(sync.Gametime >= new DateTime(2024, 5, 1, 8, 0, 0));
        Assert.Equal(player.Logon.User.Id, Assert.Single(sync.Workplaces).UserId);
        // The one unit from OpenSessionAsync begins on duty.
        Assert.Equal(UnitStatus.OnDuty, Assert.Single(sync.Unitdetails).Status);
        Assert.Empty(sync.Operations);
        Assert.Equal(SessionAccess.Public, (await player.Logon.Bridge.SessionGetAsync(player.Session.Id))!.Access);
    }

    [Fact]
    public async Task Realm_OperationIsCreatedPatchedDispatchedAndClosed()
    {
        await using var player = await server.OpenSessionAsync();
        var realm = player.Realm;
        await realm.WorkplacePostAsync(1);
        // Push_Operation is pushed on create, patch and close; each Next adds its own handler, and
        // later ones filter by content to take the right push.
        var created = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)]);

        var id = await realm.OperationPostAsync("Erika", "0555 1234");
        var operation = (Operation)(await created)[0]!;
        Assert.Equal((id, OperationState.Created, "0555 1234"), (operation.Id, operation.State, operation.CallerNumber));

        // Filtered by text so the handler ignores any push of the operation from before the patch.
        var patched = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)], a => ((Operation)a[0]!).Text == "Person gestürzt");
        operation.Text = "Person gestürzt";
        // The keyword is taken from the realm's content, so the patch sends an object that exists
        // on the server.
        operation.Keyword1 = (await realm.GameContentGetAsync()).Keywords[0];
        await realm.OperationPatchAsync(operation);
        Assert.Equal("RD 1", ((Operation)(await patched)[0]!).Keyword1!.Name);

        var ressource = ServerFixture.Next(player.Hub, "Push_OperationRessource", [typeof(int), typeof(OperationRessource)]);
        var details = ServerFixture.Next(player.Hub, "Push_UnitDetails", [typeof(int), typeof(UnitStatus), typeof(bool), typeof(bool), typeof(bool)]);
        await realm.OperationDispatchPostAsync(id, [player.UnitId], "Erika");
        // Awaiting the same completed task twice returns the same arguments both times.
        Assert.Equal((id, player.UnitId), ((int)(await ressource)[0]!, ((OperationRessource)(await ressource)[1]!).UnitId));
        Assert.Equal(player.UnitId, (await details)[0]);

        var message = ServerFixture.Next(player.Hub, "Push_OperationMessage", [typeof(int), typeof(OperationMessage)]);
        await realm.OperationMessagePostAsync(id, "Patient ansprechbar");
        Assert.Equal("Patient ansprechbar", ((OperationMessage)(await message)[1]!).Text);

        // Only the push with state Closed completes this task.
        var closed = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)], a => ((Operation)a[0]!).State == OperationState.Closed);
        await realm.OperationClosePostAsync(id);
        await closed;
        var synced = Assert.Single((await realm.GameSyncGetAsync()).Operations);
        // Closing keeps the patched text and the dispatcher's name given at dispatch.
        Assert.Equal((OperationState.Closed, "Person gestürzt", "Erika"), (synced.State, synced.Text, synced.AgentNameDispatched));
        Assert.Equal(player.UnitId, Assert.Single(synced.Ressources).UnitId);
    }

    [Fact]
    public async Task Realm_StatusChangeAndRadioMessageArePushed()
    {
        await using var player = await server.OpenSessionAsync();
        var workplace = await player.Realm.WorkplacePostAsync(1);

        var details = ServerFixture.Next(player.Hub, "Push_UnitDetails", [typeof(int), typeof(UnitStatus), typeof(bool), typeof(bool), typeof(bool)]);
        await player.Realm.StatusPatchAsync(player.UnitId, UnitStatus.OnTheWay);
        Assert.Equal(UnitStatus.OnTheWay, (await details)[1]);

        var broadcast = ServerFixture.Next(player.Hub, "Push_RadiogroupBroadcast", [typeof(RadiogroupBroadcast)]);
        // The broadcast text is the unit's verbal callsign, a colon and the message, sent from the
        // caller's workplace number.
        await player.Realm.RadiogroupPostAsync(player.RadiogroupId, RadiogroupTextCommandcenter.Text, player.UnitId, "Kommen Sie zur Wache");
        var received = (RadiogroupBroadcast)(await broadcast)[0]!;
        Assert.Equal((player.RadiogroupId, workplace.Number, "Rotkreuz 1/83-1: Kommen Sie zur Wache"), (received.RadiogroupId, received.FromWorkplaceNumber, received.Text));
        // The status change persists: the sync still shows it after the push.
        Assert.Equal(UnitStatus.OnTheWay, Assert.Single((await player.Realm.GameSyncGetAsync()).Unitdetails).Status);
    }
}
