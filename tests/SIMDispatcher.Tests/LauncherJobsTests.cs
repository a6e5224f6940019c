using System.Text.Json;
using com.SIMDispatcher.Shared.Models;
using GARVAZA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace SIMDispatcher.Tests;

/// <summary>
/// The launcher jobs of 001 (ViewModels/Launcher, ReportUserViewModel) whose server chain
/// ServerJobsTests does not cover, called through LogonService and its bridge with the methods and
/// argument forms the view models use, against the stand-in of the logon server.
/// </summary>
public class LauncherJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task ServerCheck_HelloAnswersAndFailsWhenTheServerIsDown()
    {
        // LauncherViewModel.CheckServerHealthAsync runs before any login; a throw means "no
        // connection" (dialog, then shutdown).
        await using var up = Player.Create(server.LogonPort, "gast");
        await using var down = Player.Create(ServerFixture.FreePort(), "gast");

        // As for every player: the first request of a cold server and client can outlast the
        // bridge's 3 s timeout under load; the broadcast hub's connect takes that cost.
        await up.BroadcastHubConnectedAsync();
        await up.Logon.Bridge.HelloGetAsync();
        var error = await Assert.ThrowsAsync<ClientError>(() => down.Logon.Bridge.HelloGetAsync());

        Assert.Equal(Errorcode.NoInternetConnection, error.Code);
    }

    [Fact]
    public async Task UpdateCheck_TheDevelopmentUpdateFileOffersNoUpdateSoTheEulaIsAsked()
    {
        // LauncherViewModel.GetUpdateVersionInformationAsync with the development
        // UpdateVersionInformationUri; CheckVersionAsync compares it with the client's 1.0.0.0.
        using var httpClient = new HttpClient();
        var s = await httpClient.GetStringAsync($"http://localhost:{server.LogonPort}/client/uvi.json");
        var information = JsonSerializer.Deserialize<UpdateVersionInformation>(s)!;

        Assert.Equal(new Version(1, 0, 0, 0), information.AssemblyVersion);
        Assert.False(information.AssemblyVersion.CompareTo(new Version(1, 0, 0, 0)) > 0);
    }

    [Fact]
    public async Task PasswordReset_WithTheMailedCode_AllowsLoginWithTheNewPassword()
    {
        await using var player = await server.LoginAsync();
        var email = player.Logon.User.Email;
        // The logged-out login popup: LoginViewModel.ResetPassword, then SetNewPassword with the
        // code from the mail (the stand-in keeps it in its store) and the AES text.
        await using var guest = Player.Create(server.LogonPort, "gast");
        var crypto = guest.Services.GetRequiredService<ICryptoService>();

        await guest.Logon.Bridge.AccountPasswordForgotGetAsync(email);
        var code = await server.ReadStoreAsync(s => s.PasswordResetCodes[player.Logon.User.Id]);
        await guest.Logon.Bridge.AccountPasswordRecoverPostAsync(code, email, crypto.EncryptWithAes("Neues-Passwort-1"));

        await using var again = await server.SignInAsync(email, "Neues-Passwort-1");
        Assert.Equal(player.Logon.User.Id, again.Logon.User.Id);
    }

    [Fact]
    public async Task Logout_ClearsUserAndTokenSoProtectedCallsFail()
    {
        await using var player = await server.LoginAsync();
        var loggedOut = ServerFixture.Signal(out var set);
        player.Logon.LoggedOut += (_, _) => set();

        // LauncherViewModel.ToggleAccount while logged in.
        await player.Logon.LogoutAsync();
        await loggedOut;

        Assert.Null(player.Logon.User);
        Assert.Null(player.Logon.BearerToken);
        Assert.Equal(Errorcode.TokenInvalid, (await Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.FriendGetAsync())).Code);
    }

    [Fact]
    public async Task Logout_DuringATokenRefreshIsNotUndoneByIt()
    {
        await using var player = await server.LoginAsync();

        // The server answers no request while its gate is held, so the refresh that the timer
        // starts within a second is still under way when the user logs out.
        await server.Store.Gate.WaitAsync();
        player.Logon.ForceRefreshToken = true;
        await Task.Delay(1500);
        await player.Logon.LogoutAsync();
        server.Store.Gate.Release();
        await Task.Delay(1500);

        Assert.Null(player.Logon.User);
        Assert.Null(player.Logon.BearerToken);
    }

    [Fact]
    public async Task ForcedRename_RaisesLoggedInAgainWithTheNewName()
    {
        await using var player = await server.LoginAsync();
        var newName = player.Username + "-neu";
        var relogged = ServerFixture.Signal<string>(out var set);
        player.Logon.LoggedIn += (_, _) => set(player.Logon.User.Username);

        // UserRenameViewModel.Rename.
        await player.Logon.Bridge.AccountPostAsync(null, null, null, newName, null, null);
        player.Logon.ForceRefreshToken = true;

        Assert.Equal(newName, await relogged);
    }

    [Fact]
    public async Task Friend_RemovedIsPushedToBothFriends()
    {
        await using var alice = await server.LoginAsync();
        await using var bob = await server.LoginAsync();
        var requested = ServerFixture.Signal<Friendrequest>(out var setRequested);
        bob.Logon.ReceivedFriendrequest += (_, e) => setRequested(e.Friendrequest);
        await alice.Logon.Bridge.FriendrequestPostAsync(bob.Username);
        await bob.Logon.Bridge.FriendrequestAcceptPostAsync((await requested).Id);
        var friend = Assert.Single((await alice.Logon.Bridge.FriendGetAsync())!);

        // LauncherViewModel.RemoveFriend(Friend) changes no list itself: both lists follow the
        // push.
        var gone = ServerFixture.Signal<int>(out var setGone);
        var goneAtBob = ServerFixture.Signal<int>(out var setGoneAtBob);
        alice.Logon.ReceivedFriendDelete += (_, e) => setGone(e.FriendId);
        bob.Logon.ReceivedFriendDelete += (_, e) => setGoneAtBob(e.FriendId);
        await alice.Logon.Bridge.FriendDeleteAsync(friend.Id);

        Assert.Equal((friend.Id, friend.Id), (await gone, await goneAtBob));
        Assert.Empty((await bob.Logon.Bridge.FriendGetAsync())!);
    }

    [Fact]
    public async Task Commandcenters_AreListedForTheStateOfTheirAddressAndFilteredBySearchTerm()
    {
        await using var player = await server.LoginAsync();
        var bridge = player.Logon.Bridge;
        var north = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Leitstelle Nordkreis");
        var south = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Rettungsleitstelle, "Rettungsleitstelle Südkreis");
        var states = (await bridge.AddressStateGetAsync(Country.Germany))!;
        var berlin = states.Single(s => s.StateName == "Berlin");

        // Both lie in Berlin: AdminViewModel.SetCommandcenterAddress with a Berlin street, then Save.
        var commune = Assert.Single((await bridge.AddressCommunesGetAsync(berlin.StateId))!);
        var city = Assert.Single((await bridge.AddressCitiesGetAsync(commune.CommuneId))!);
        var district = Assert.Single((await bridge.AddressDistrictsGetAsync(city.CityId))!);
        var street = Assert.Single((await bridge.AddressAddressesGetAsync(district.DistrictId))!);
        foreach (var id in new[] { north, south })
        {
            var commandcenter = (await bridge.CommandcenterGetAsync(id))!;
            (commandcenter.Address, commandcenter.AddressId) = (street, street.Id);
            await bridge.CommandcenterPostAsync(id, commandcenter);
        }

        // CommandcentersViewModel: LastFilterLoad (first run: no search term, Germany) →
        // RefreshStates selects the first state → Load page 1 with page size 0; then Berlin.
        var first = (await bridge.CommandcenterIndexGetAsync(1, 0, "", states.First().StateName, false, false))!;
        var all = (await bridge.CommandcenterIndexGetAsync(1, 0, "", berlin.StateName, false, false))!;
        var found = (await bridge.CommandcenterIndexGetAsync(1, 0, "nord", berlin.StateName, false, true))!;

        Assert.Empty(first.Items);
        Assert.Equal([(north, "Berlin"), (south, "Berlin")], all.Items.Select(c => (c.Id, c.StateName)));
        Assert.Equal((1, 1), (all.CurrentPage, all.Pages));
        Assert.Equal(north, Assert.Single(found.Items).Id);
    }

    [Fact]
    public async Task CommandcenterReview_IsPostedReportedAndDeleted()
    {
        await using var owner = await server.LoginAsync();
        await using var reviewer = await server.LoginAsync();
        var id = await owner.Logon.Bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Leitstelle Bewertet");
        var bridge = reviewer.Logon.Bridge;
        double stars = 4;

        // CommandcenterViewModel.Refresh (IsAdmin from ContributionUsers), then SendReview.
        var commandcenter = (await bridge.CommandcenterGetAsync(id))!;
        Assert.DoesNotContain(reviewer.Logon.User.Username, commandcenter.ContributionUsers!);
        await bridge.CommandcenterReviewPostAsync(commandcenter.Id, Convert.ToInt32(stars), "Gute Karte");
        var review = Assert.Single((await bridge.CommandcenterReviewGetAsync(commandcenter.Id))!);
        Assert.Equal((reviewer.Logon.User.Id, reviewer.Username, 4, "Gute Karte"), (review.UserId, review.Username, review.Stars, review.Text));
        Assert.Equal(4, (await bridge.CommandcenterGetAsync(id))!.Rating);

        // ReportCommand(review) → ReportUserViewModel.Report by the owner; the server only records it.
        await owner.Logon.Bridge.UserReportPostAsync(review.UserId, owner.Logon.User.Id, UserReportReason.Offense, "Beleidigend");
        var report = await server.ReadStoreAsync(s => s.Reports.Single(r => r.UserId == review.UserId));
        Assert.Equal((owner.Logon.User.Id, UserReportReason.Offense, "Beleidigend"), (report.ReportByUserId, report.Reason, report.Text));

        // DeleteReview, then the list is read again.
        await bridge.CommandcenterReviewDeleteAsync(commandcenter.Id, review.Id);
        Assert.Empty((await bridge.CommandcenterReviewGetAsync(commandcenter.Id))!);
    }

    [Fact]
    public async Task Session_DeletedIsPushedAndGoneFromTheList()
    {
        await using var player = await server.LoginAsync();
        await server.GrantFullversionAsync(player);
        var bridge = player.Logon.Bridge;
        var commandcenterId = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Leitstelle Kurz");
        var created = ServerFixture.Signal<Session>(out var setCreated);
        player.Logon.ReceivedSession += (_, e) => setCreated(e.Session);
        await player.Logon.CreateNewSessionAsync(commandcenterId, 1, 0, DateTime.Now);
        var session = await created;

        // SessionsViewModel.DeleteSession; its ReceivedSessionDelete handler removes the entry.
        var deleted = ServerFixture.Signal<int>(out var setDeleted);
        player.Logon.ReceivedSessionDelete += (_, e) => setDeleted(e.SessionId);
        await bridge.SessionDeleteAsync(session.Id);

        Assert.Equal(session.Id, await deleted);
        Assert.DoesNotContain((await bridge.SessionGetAsync())!, s => s.Id == session.Id);
    }

    [Fact]
    public async Task Settings_ProfileAndPasswordChangesHoldAtTheNextLogin()
    {
        await using var player = await server.LoginAsync();
        var user = player.Logon.User;

        // SettingsViewModel.SaveAsync posts the edited user; ChangePassword passes the plain
        // passwords (LogonBridge encrypts them).
        (user.Email, user.FirstName, user.LastName) = (player.Username + "@example.net", "Max", "Mustermann");
        await player.Logon.Bridge.AccountPostAsync(user.Email, user.FirstName, user.LastName);
        await player.Logon.Bridge.AccountPostAsync(null, null, null, null, player.Password, "Neu-" + player.Password);

        await using var again = await server.SignInAsync(player.Username, "Neu-" + player.Password);
        Assert.Equal((user.Email, "Max", "Mustermann"), (again.Logon.User.Email, again.Logon.User.FirstName, again.Logon.User.LastName));
        await using var old = Player.Create(server.LogonPort, player.Username);
        Assert.Equal(Errorcode.CredentialsInvalid, (await Assert.ThrowsAsync<ClientError>(() => old.Logon.LoginAsync(player.Username, player.Password))).Code);
    }

    [Fact]
    public async Task PersonalAccessToken_IsCreatedListedAndRevoked()
    {
        await using var player = await server.LoginAsync();
        var bridge = player.Logon.Bridge;
        // SettingsViewModel's list filter (Refresh, CreatePersonalAccessToken).
        async Task<List<PersonalAccessToken>> ShownAsync() => [.. (await bridge.AccountPersonalAccessTokenGetAsync())!.Where(t => !t.IsRevoked && t.ValidUntil > DateTimeOffset.Now)];

        // CreatePersonalAccessToken puts the returned text on the clipboard.
        var text = await bridge.AccountPersonalAccessTokenPostAsync(1, "Funkbot");
        var token = Assert.Single(await ShownAsync());
        Assert.False(string.IsNullOrWhiteSpace(text));
        Assert.Equal("Funkbot", token.Description);

        // RevokePersonalAccessToken.
        await bridge.AccountPersonalAccessTokenDeleteAsync(Convert.ToInt32(token.Id));
        Assert.Empty(await ShownAsync());
    }
}
