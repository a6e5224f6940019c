using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Models;
using GARVAZA.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using RestSharp;

namespace SIMDispatcher.Tests;

/// <summary>
/// The server chains of 001's admin window (AdminViewModel) and backend window (BackendViewModel)
/// that no other test covers, called through LogonService's bridge with the methods, argument
/// forms and order the view models use, against the stand-in of the logon and realm servers.
/// </summary>
public class AdminJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task Open_LoadsTheCommandcenterAndItsContent()
    {
        await using var owner = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Nord");
        // "PoiNew" posts only name and category.
        var poiId = await bridge.PoiPostAsync(id, new Poi { Name = "Wache Nord", Category = PoiCategory.Rettungswache });

        var open = await OpenAsync(owner, id);

        Assert.Equal(("Kreis Nord", owner.Logon.User.Id), (open.Commandcenter.Name, open.Commandcenter.OwnerUserId));
        Assert.Equal(poiId, Assert.Single(open.Pois).Id);
        Assert.Equal(0, open.Friends.Count + open.Addresses.Count + open.Admins.Count + open.Keywords.Count + open.Missionloads.Count + open.Radiogroups.Count + open.Units.Count + open.Statuspages.Count);
    }

    [Fact]
    public async Task Save_PostsTheCommandcenterAndEachChangedKindAndAllArrives()
    {
        await using var owner = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Süd");
        // The "New" data actions post at once, in the forms DataAction builds; two missionload
        // rows are on the server from an earlier save.
        var poiId = await bridge.PoiPostAsync(id, new Poi { Name = "Wache Süd", Category = PoiCategory.Rettungswache });
        var radiogroupId = await bridge.RadiogroupPostAsync(id, new Radiogroup { Name = "Kanal Süd", CommandcenterCallsign = "Leitstelle Kreis Süd" });
        var unitId = await bridge.UnitPostAsync(id, new Unit { Callsign = "RTW 2", CallsignShort = "2", Category = UnitCategory.RTW, PoiId = poiId, RadiogroupId = radiogroupId });
        await bridge.StatuspagePostAsync(id, new Statuspage { Name = "Rettungsdienst", Units = [] });
        await bridge.KeywordPostAsync(id, new Keyword { Name = "RD 1", RequiredEquipment = [] });
        var removed = await bridge.MissionloadPostAsync(id, new Missionload { Category = MissionCategory.AmbulanceRegular, Hour = 8, Amount = 2 });
        await bridge.MissionloadPostAsync(id, new Missionload { Category = MissionCategory.AmbulanceUrgent, Hour = 8, Amount = 1 });
        var local = await OpenAsync(owner, id);

        // Edits on the pages; each edited item is on its change list, a new grid row has Id 0.
        local.Commandcenter.Languages!.Add(Language.de_DE);
        var keyword = local.Keywords[0];
        keyword.RequiredEquipment.Add(UnitEquipment.Ventilator);
        var poi = local.Pois[0];
        (poi.Lat, poi.Lng) = (52.52, 13.405);
        var radiogroup = local.Radiogroups[0];
        radiogroup.IsCommandcenterCallGroup = true;
        var page = local.Statuspages[0];
        page.Units.Add(new StatuspageUnit { UnitId = unitId, Group = "# ohne Gruppe" });
        var unit = local.Units[0];
        unit.HasGps = true;
        local.Missionloads.RemoveAll(m => m.Id == removed);
        var kept = local.Missionloads[0];
        kept.Amount = 3;
        var added = new Missionload { Category = MissionCategory.FireAndRescue, Hour = 20, Amount = 1 };
        local.Missionloads.Add(added);
        await SaveAsync(bridge, local, kept, added, keyword, poi, radiogroup, page, unit);

        var read = await OpenAsync(owner, id);
        Assert.Equal([Language.de_DE], read.Commandcenter.Languages!);
        Assert.True(added.Id > 0);
        Assert.Equal([(kept.Id, MissionCategory.AmbulanceUrgent, 3), (added.Id, MissionCategory.FireAndRescue, 1)], read.Missionloads.Select(m => (m.Id, m.Category, m.Amount)));
        Assert.Equal([UnitEquipment.Ventilator], Assert.Single(read.Keywords).RequiredEquipment);
        Assert.Equal((poiId, 52.52, 13.405), (read.Pois[0].Id, read.Pois[0].Lat, read.Pois[0].Lng));
        Assert.True(Assert.Single(read.Radiogroups).IsCommandcenterCallGroup);
        Assert.Equal((unitId, "RTW 2", true), (read.Units[0].Id, read.Units[0].Callsign, read.Units[0].HasGps));
        var pageUnit = Assert.Single(Assert.Single(read.Statuspages).Units);
        Assert.Equal((unitId, "# ohne Gruppe"), (pageUnit.UnitId, pageUnit.Group));
    }

    [Fact]
    public async Task Delete_TheSelectedRowsOfEachKindAreDeletedOnTheServer()
    {
        await using var owner = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Ost");
        var poiId = await bridge.PoiPostAsync(id, new Poi { Name = "Wache Ost", Category = PoiCategory.Rettungswache });
        var radiogroupId = await bridge.RadiogroupPostAsync(id, new Radiogroup { Name = "Kanal Ost", CommandcenterCallsign = "Leitstelle Kreis Ost" });
        foreach (var callsign in new[] { "RTW 3", "RTW 4" })
        {
            await bridge.UnitPostAsync(id, new Unit { Callsign = callsign, CallsignShort = callsign[4..], Category = UnitCategory.RTW, PoiId = poiId, RadiogroupId = radiogroupId });
        }

        await bridge.StatuspagePostAsync(id, new Statuspage { Name = "Ost", Units = [] });
        await bridge.KeywordPostAsync(id, new Keyword { Name = "RD 3", RequiredEquipment = [] });
        var open = await OpenAsync(owner, id);

        // "UnitDelete", "PoiDelete", "RadiogroupDelete", "StatuspageDelete", "KeywordDelete": the
        // selected rows from last to first. A grid row deleted in UnitsView (UnitDeleted) sends the
        // same UnitDeleteAsync(ccId, unit.Id).
        for (var i = open.Units.Count - 1; i >= 0; i--)
        {
            await bridge.UnitDeleteAsync(id, open.Units[i].Id);
        }

        await bridge.PoiDeleteAsync(id, open.Pois[0].Id);
        await bridge.RadiogroupDeleteAsync(id, open.Radiogroups[0].Id);
        await bridge.StatuspageDeleteAsync(id, open.Statuspages[0].Id);
        await bridge.KeywordDeleteAsync(id, open.Keywords[0].Id);
        // A row already gone fails on its own; DataAction collects the error and goes on.
        var error = await Assert.ThrowsAsync<ClientError>(() => bridge.UnitDeleteAsync(id, open.Units[0].Id));

        Assert.Equal(Errorcode.RequestedDataNotFound, error.Code);
        var read = await OpenAsync(owner, id);
        Assert.Equal(0, read.Units.Count + read.Pois.Count + read.Radiogroups.Count + read.Statuspages.Count + read.Keywords.Count);
    }

    [Fact]
    public async Task CoAdmins_FriendsAreAddedAndSeveralRemovedInARow()
    {
        await using var owner = await server.LoginAsync();
        await using var bob = await server.LoginAsync();
        await using var carol = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        foreach (var friend in new[] { bob, carol })
        {
            await bridge.FriendrequestPostAsync(friend.Username);
            await friend.Logon.Bridge.FriendrequestAcceptPostAsync(Assert.Single((await friend.Logon.Bridge.FriendrequestGetAsync())!).Id);
        }

        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis West");
        var open = await OpenAsync(owner, id);

        // AdminAddFriend for each friend: the friend's name, then the list is read again.
        var admins = new List<CommandcenterAdmin>();
        foreach (var friend in open.Friends)
        {
            await bridge.CommandcenterAdminPostAsync(open.Commandcenter.Id, friend.NotMeUsername);
            admins = (await bridge.CommandcenterAdminGetAsync(open.Commandcenter.Id))!;
        }

        Assert.Equal([bob.Logon.User.Id, carol.Logon.User.Id], admins.Select(a => a.UserId).Order());
        // A later save of the owner's copy keeps them. Bob gets the launcher's admin button
        // (ContributionUsers), the list of his commandcenters shows it and his save goes through.
        await bridge.CommandcenterPostAsync(id, open.Commandcenter);
        var bobs = (await bob.Logon.Bridge.CommandcenterGetAsync(id))!;
        Assert.Contains(bob.Username, bobs.ContributionUsers!);
        Assert.Equal(id, Assert.Single((await bob.Logon.Bridge.CommandcenterIndexGetAsync(1, 0, "", "", false, true))!.Items).Id);
        await bob.Logon.Bridge.CommandcenterPostAsync(id, bobs);

        // AdminRemoveFriend with the grid's deleted rows: one delete after the other, then the list.
        foreach (var admin in admins)
        {
            await bridge.CommandcenterAdminDeleteAsync(id, admin.UserId);
        }

        Assert.Empty((await bridge.CommandcenterAdminGetAsync(id))!);
        Assert.Equal([owner.Username], (await bob.Logon.Bridge.CommandcenterGetAsync(id))!.ContributionUsers!);
        Assert.Equal(Errorcode.NoPermission, (await Assert.ThrowsAsync<ClientError>(() => bob.Logon.Bridge.CommandcenterPostAsync(id, bobs))).Code);
    }

    [Fact]
    public async Task General_BannerIsStoredReviewsAreRemovedAndTheCommandcenterDeleted()
    {
        await using var owner = await server.LoginAsync();
        await using var reviewer = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Mitte");

        // UpdateHeaderImage: the chosen file as base64 text.
        var banner = Convert.ToBase64String([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        var imageId = await bridge.CommandcenterHeaderImagePostAsync(id, banner);
        Assert.Equal(imageId, (await bridge.CommandcenterGetAsync(id))!.HeaderImageId);
        Assert.Equal(banner, await bridge.FileCommandcenterHeaderImageGetAsync(imageId!.Value));

        // RemoveReviews: all reviews of the commandcenter, not only the caller's.
        await reviewer.Logon.Bridge.CommandcenterReviewPostAsync(id, 2, "Zu wenig Wachen");
        await bridge.CommandcenterReviewDeleteAsync(id);
        Assert.Empty((await bridge.CommandcenterReviewGetAsync(id))!);
        Assert.Null((await bridge.CommandcenterGetAsync(id))!.Rating);

        // DeleteCommandcenter, then CommandcenterDeleted closes the window.
        await bridge.CommandcenterDeleteAsync(id);
        Assert.Equal(Errorcode.RequestedDataNotFound, (await Assert.ThrowsAsync<ClientError>(() => bridge.CommandcenterGetAsync(id))).Code);
    }

    [Fact]
    public async Task Area_CommuneIsAddedSavedAndItsAddressGeocoded()
    {
        await using var owner = await server.LoginAsync();
        var bridge = owner.Logon.Bridge;
        var id = await bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Spree");
        var local = await OpenAsync(owner, id);

        // Area page: country → states → communes; AreaAddCommune: cities → districts not yet in
        // the area (Increase 1) → their addresses. Save posts the commandcenter with the areas.
        var state = (await bridge.AddressStatesGetAsync(Country.Germany))!.Single(s => s.StateName == "Berlin");
        var commune = Assert.Single((await bridge.AddressCommunesGetAsync(state.StateId))!);
        local.Commandcenter.Areas ??= [];
        foreach (var city in (await bridge.AddressCitiesGetAsync(commune.CommuneId))!)
        {
            foreach (var district in (await bridge.AddressDistrictsGetAsync(city.CityId))!.Where(d => local.Commandcenter.Areas.All(a => a.DistrictId != d.DistrictId)))
            {
                local.Commandcenter.Areas.Add(new CommandcenterArea { DistrictId = district.DistrictId, DistrictName = district.DistrictName, DistrictZip = district.DistrictZip, Increase = 1 });
                local.Addresses.AddRange((await bridge.AddressAddressesGetAsync(district.DistrictId))!);
            }
        }

        await bridge.CommandcenterPostAsync(id, local.Commandcenter);

        var read = await OpenAsync(owner, id);
        var area = Assert.Single(read.Commandcenter.Areas!);
        Assert.Equal(("Mitte", "10117", 1), (area.DistrictName, area.DistrictZip, area.Increase));
        var address = Assert.Single(read.Addresses);
        Assert.Equal((local.Addresses.Single().Id, "Unter den Linden"), (address.Id, address.Street));

        // GIS test / POI coordinates: GetCordsAsync on the view model's own REST client, set up
        // with GeocodingApiUri (the realm API in development) and the bearer token; no session.
        var geocoding = owner.Services.GetRequiredService<IRestService>();
        geocoding.Initialize($"http://localhost:{server.RealmPort}/api");
        geocoding.PatchHeader("Authorization", "Bearer " + owner.Logon.BearerToken);
        var result = await geocoding.ExecuteWithJsonBodyAsync<double[]>("geocoding", Method.Get, address, new("houseNumber", "77"), new("searchFormat", read.Commandcenter.CustomGeocodingSearchFormat));

        Assert.True(result.Successful);
        Assert.Equal([address.DistrictLat, address.DistrictLng], (double[])result.Result!);
    }

    [Fact]
    public async Task Backend_UserIsFoundGivenANewPasswordAndDeleted_TrialIsNotExtended()
    {
        await using var developer = await DeveloperAsync();
        await using var user = await server.LoginAsync();
        var bridge = developer.Logon.Bridge;
        Assert.Equal(Errorcode.NoPermission, (await Assert.ThrowsAsync<ClientError>(() => user.Logon.Bridge.UserFindGetAsync(null!, developer.Username))).Code);

        // OpenUser: UserFindGetAsync(OpenUserEmail, OpenUserUsername) with one of the two fields.
        var found = (await bridge.UserFindGetAsync(user.Logon.User.Email, null!))!;
        Assert.Equal(found.Id, (await bridge.UserFindGetAsync(null!, user.Username))!.Id);
        Assert.Equal(user.Logon.User.Id, found.Id);

        // UserExtendTrial is refused: licences stay as they are.
        Assert.Equal(Errorcode.NoPermission, (await Assert.ThrowsAsync<ClientError>(() => bridge.UserExtendtrialPostAsync(found.Id))).Code);
        var again = (await bridge.UserFindGetAsync(user.Logon.User.Email, null!))!;
        Assert.Equal((false, found.TrialUntil), (again.Fullversion, again.TrialUntil));

        // UserSetNewPassword (with mail): the new password logs in, the old one no longer.
        await bridge.UserPasswordPostAsync(found.Id, "Neu-1234", true);
        await using var old = Player.Create(server.LogonPort, user.Username);
        Assert.Equal(Errorcode.CredentialsInvalid, (await Assert.ThrowsAsync<ClientError>(() => old.Logon.LoginAsync(user.Username, user.Password))).Code);
        await using var renewed = await server.SignInAsync(user.Username, "Neu-1234");
        Assert.Equal(found.Id, renewed.Logon.User.Id);

        // DeleteUser.
        await bridge.UserDeleteAsync(found.Id);
        Assert.Equal(Errorcode.UserNotExisting, (await Assert.ThrowsAsync<ClientError>(() => bridge.UserFindGetAsync(found.Email, null!))).Code);
    }

    [Fact]
    public async Task Backend_GamekeysMotdAndRecommendation()
    {
        await using var developer = await DeveloperAsync();
        await using var player = await server.LoginAsync();
        var bridge = developer.Logon.Bridge;

        // GamekeyGenerate with the type selector's first entry (index 0), then GamekeyInfo and
        // GamekeyRevoke on one key; no generated key validates.
        var keys = (await bridge.GamekeyGenerateAsync((GamekeyType)(0 + 1), 2, "Messe"))!;
        Assert.Equal(2, keys.Distinct().Count());
        var info = (await bridge.GamekeyInfoGetAsync(keys[0]))!;
        Assert.Equal((GamekeyType.RetailDE, "Messe", false, (bool?)null), (info.Type, info.Remark, info.Used, info.Revoked));
        await bridge.GamekeyDeleteAsync(keys[0]);
        Assert.True((await bridge.GamekeyInfoGetAsync(keys[0]))!.Revoked);
        foreach (var key in keys)
        {
            Assert.Equal(GamekeyType.NotValid, await player.Logon.Bridge.GamekeyValidateGetAsync(key));
        }

        // SetMotd, then what LoadMotdAsync reads.
        await bridge.MotdPostAsync("Wartung", "Heute ab 22 Uhr");
        var motd = (await player.Logon.Bridge.MotdGetAsync())!;
        Assert.Equal(("Wartung", "Heute ab 22 Uhr"), (motd.Title, motd.Text));

        // SetCommandcenterRecommended: the owner's recommended list shows it.
        var id = await player.Logon.Bridge.CommandcenterPostAsync(Country.Germany, CommandcenterCategory.Leitstelle, "Kreis Empfohlen");
        await bridge.CommandcenterRecommendedPostAsync(id, true);
        Assert.Equal(id, Assert.Single((await player.Logon.Bridge.CommandcenterIndexGetAsync(1, 0, "", "", true, false))!.Items).Id);

        // The backend calls of a non-developer are refused.
        Assert.All(await Task.WhenAll(
            Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.CommandcenterRecommendedPostAsync(id, false)),
            Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.MotdPostAsync("", "")),
            Assert.ThrowsAsync<ClientError>(() => player.Logon.Bridge.GamekeyGenerateAsync(GamekeyType.RetailDE, 1, ""))), e => Assert.Equal(Errorcode.NoPermission, e.Code));
    }

    /// <summary>What AdminViewModel.Refresh loads, in its order (the co-admins only for the owner).</summary>
    private sealed record Loaded(Commandcenter Commandcenter, List<Friend> Friends, List<Address> Addresses, List<CommandcenterAdmin> Admins, List<Keyword> Keywords, List<Missionload> Missionloads, List<Poi> Pois, List<Radiogroup> Radiogroups, List<Unit> Units, List<Statuspage> Statuspages);

    private static async Task<Loaded> OpenAsync(Player player, int commandcenterId)
    {
        var bridge = player.Logon.Bridge;
        var commandcenter = (await bridge.CommandcenterGetAsync(commandcenterId))!;
        var friends = (await bridge.FriendGetAsync())!;
        var addresses = (await bridge.CommandcenterAddressLocationGetAsync(commandcenterId))!.Select(l => l.Address).ToList();
        var admins = commandcenter.OwnerUserId == player.Logon.User.Id ? (await bridge.CommandcenterAdminGetAsync(commandcenter.Id))! : [];
        return new(commandcenter, friends, addresses, admins, (await bridge.KeywordGetAsync(commandcenter.Id))!, (await bridge.MissionloadGetAsync(commandcenter.Id))!,
            (await bridge.PoiGetAsync(commandcenter.Id))!, (await bridge.RadiogroupGetAsync(commandcenter.Id))!, (await bridge.UnitGetAsync(commandcenter.Id))!, (await bridge.StatuspageGetAsync(commandcenter.Id))!);
    }

    /// <summary>AdminViewModel.SaveAsync: the commandcenter; the missionloads missing locally are
    /// deleted; then the changed missionloads, keywords, POIs, radio groups, units and status
    /// pages (Id below 1: created, the new id written back).</summary>
    private static async Task SaveAsync(ILogonBridge bridge, Loaded local, params object[] changed)
    {
        var id = local.Commandcenter.Id;
        await bridge.CommandcenterPostAsync(id, local.Commandcenter);
        foreach (var missionload in (await bridge.MissionloadGetAsync(id))!.Where(m => local.Missionloads.All(x => x.Id != m.Id)))
        {
            await bridge.MissionloadDeleteAsync(id, missionload.Id);
        }

        foreach (var x in changed.OfType<Missionload>()) { if (x.Id < 1) { x.Id = await bridge.MissionloadPostAsync(id, x); } else { await bridge.MissionloadPostAsync(id, x.Id, x); } }
        foreach (var x in changed.OfType<Keyword>()) { if (x.Id < 1) { x.Id = await bridge.KeywordPostAsync(id, x); } else { await bridge.KeywordPostAsync(id, x.Id, x); } }
        foreach (var x in changed.OfType<Poi>()) { if (x.Id < 1) { x.Id = await bridge.PoiPostAsync(id, x); } else { await bridge.PoiPostAsync(id, x.Id, x); } }
        foreach (var x in changed.OfType<Radiogroup>()) { if (x.Id < 1) { x.Id = await bridge.RadiogroupPostAsync(id, x); } else { await bridge.RadiogroupPostAsync(id, x.Id, x); } }
        foreach (var x in changed.OfType<Unit>()) { if (x.Id < 1) { x.Id = await bridge.UnitPostAsync(id, x); } else { await bridge.UnitPostAsync(id, x.Id, x); } }
        foreach (var x in changed.OfType<Statuspage>()) { if (x.Id < 1) { x.Id = await bridge.StatuspagePostAsync(id, x); } else { await bridge.StatuspagePostAsync(id, x.Id, x); } }
    }

    /// <summary>A developer: the test sets the role on the server's own user; signing in again
    /// gives the client the role LauncherViewModel.BackendRequested checks.</summary>
    private async Task<Player> DeveloperAsync()
    {
        await using var player = await server.LoginAsync();
        await server.ReadStoreAsync(s => s.Users.Single(u => u.Id == player.Logon.User.Id).SpecialRole = UserSpecialRole.Developer);
        var developer = await server.SignInAsync(player.Username, player.Password);
        Assert.Equal(UserSpecialRole.Developer, developer.Logon.User.SpecialRole);
        return developer;
    }
}
