/*
 * Tests the shared model types and helpers through their outputs. They cover the Update merges of
 * call, operation, resource, session and workplace models, Keyword copying, equality and ordering,
 * Location's coordinate fallback and its text and key forms, league and season arithmetic, and
 * several small members. Each test builds its inputs in place, calls the member once or a few
 * times in order, and checks the results, mostly with tuple asserts so one failure shows every
 * compared field. Only the Location tests use a fake IGeoService, which records its calls. The
 * culture test changes the process-wide CurrentCulture and restores it in a finally block.
 */
using System.Globalization;
using com.SIMDispatcher.Shared.Consts;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Models;
using RestSharp;

namespace SIMDispatcher.Tests;

/// <summary>
/// Each test makes one or two Update calls and then checks two groups of fields: those that must
/// follow the pushed instance and those that must keep the current object's values.
/// </summary>
public class ModelMergeTests
{
    [Fact]
    public void IncomingCallUpdate_CopiesCallStateOnly()
    {
        // Id, caller number and last name are set here so that the second assert can show they
        // survive the merge although pushed carries different values.
        var current = new IncomingCall { Id = 1, CallerNumber = "0171", ParticipantLastName = "Alt" };
        var pushed = new IncomingCall
        {
            Id = 2, CallerNumber = "0999", ParticipantLastName = "Neu", State = CallState.Hold,
            CallAcceptOn = new DateTime(2024, 1, 1, 10, 0, 0), WorkplaceConnectedNumber = 3, WasOnHold = true
        };

        current.Update(pushed);

        Assert.Equal((CallState.Hold, pushed.CallAcceptOn, 3, true),
            (current.State, current.CallAcceptOn, current.WorkplaceConnectedNumber, current.WasOnHold));
        Assert.Equal((1, "0171", "Alt"), (current.Id, current.CallerNumber, current.ParticipantLastName));
    }

    [Fact]
    public void OperationUpdate_TakesOverAndNotifiesFieldsAndReferencesButKeepsIdentity()
    {
        var messages = new System.Collections.ObjectModel.ObservableCollection<OperationMessage>();
        // Keyword2 is set on current but not on pushed, so Update is expected to overwrite
        // references even with null.
        var current = new Operation { Id = 1, Text = "alt", Keyword2 = new Keyword { Id = 9 }, Messages = messages };
        var pushed = new Operation
        {
            Id = 2, Number = "24-0001", Text = "neu", State = OperationState.Dispatched, Urgent = true,
            Keyword1 = new Keyword { Id = 5 }, Location = new Location(new Address { Street = "Hauptstraße" }),
            Patients = [new Patient()], Tasks = [], Messages = []
        };
        var changed = new List<string?>();
        // Collects every property name raised during Update; the test only requires notifications
        // for the replaced Patients and Tasks collections.
        current.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        current.Update(pushed);

        Assert.Contains(nameof(Operation.Patients), changed);
        Assert.Contains(nameof(Operation.Tasks), changed);

        Assert.Equal(("24-0001", "neu", OperationState.Dispatched, true),
            (current.Number, current.Text, current.State, current.Urgent));
        // Assert.Same checks that the references are taken over from pushed rather than copied
        // into new objects.
        Assert.Same(pushed.Keyword1, current.Keyword1);
        Assert.Null(current.Keyword2);
        Assert.Same(pushed.Location, current.Location);
        Assert.Same(pushed.Patients, current.Patients);
        Assert.Same(pushed.Tasks, current.Tasks);
        // Id and Messages are the members the merge keeps: Id stays 1 although pushed has 2, and
        // Messages stays the original collection instance although pushed carries an empty one.
        Assert.Equal(1, current.Id);
        Assert.Same(messages, current.Messages);
    }

    [Fact]
    public void OperationRessourceUpdate_ClearsStatusOnlyWhenFinished()
    {
        var time = new DateTime(2024, 1, 1, 8, 0, 0);
        var current = new OperationRessource { UnitId = 4, UnitStatus = UnitStatus.OnScene };

        // Finished is false in this push, so UnitId stays 4 and UnitStatus stays OnScene, while
        // the dispatch and S4 times are taken over.
        current.Update(new OperationRessource { UnitId = 5, TimeDispatch = time, TimeS3 = time.AddMinutes(1), TimeS4 = time.AddMinutes(9) });

        Assert.Equal((4, UnitStatus.OnScene, time, time.AddMinutes(9)), (current.UnitId, current.UnitStatus, current.TimeDispatch, current.TimeS4));

        // This push sets Finished. UnitStatus becomes null, and TimeS3, which was set by the
        // previous push but is absent here, also becomes null. A finished push therefore replaces
        // the time stamps instead of merging them.
        current.Update(new OperationRessource { Finished = true, TimeDispatch = time, TimeS1 = time.AddHours(1), TimeS9 = time.AddHours(2) });

        Assert.True(current.Finished);
        Assert.Null(current.UnitStatus);
        Assert.Null(current.TimeS3);
        Assert.Equal((time.AddHours(1), time.AddHours(2)), (current.TimeS1, current.TimeS9));
    }

    [Fact]
    public void SessionAndWorkplaceUpdate_CopyLiveValuesOnly()
    {
        var session = new Session { Id = 1, Name = "Nord" };
        // Session keeps Id and Name; state, access and the player and progress counters follow the
        // push.
        session.Update(new Session
        {
            Id = 2, Name = "Süd", State = SessionState.Ready, Access = SessionAccess.Friends,
            CurrentPlayers = 3, MaxPlayers = 6, PercentCreated = 100
        });
        Assert.Equal((1, "Nord", SessionState.Ready, SessionAccess.Friends, 3, 6, 100),
            (session.Id, session.Name, session.State, session.Access, session.CurrentPlayers, session.MaxPlayers, session.PercentCreated));

        var ping = new DateTime(2024, 1, 1, 12, 0, 0);
        var workplace = new Workplace { Number = 1, Username = "max" };
        // Workplace keeps Number and Username; only Status and LastPingUtcOn follow the push.
        workplace.Update(new Workplace { Number = 2, Username = "eva", Status = 2, LastPingUtcOn = ping });
        Assert.Equal((1, "max", 2, ping), (workplace.Number, workplace.Username, workplace.Status, workplace.LastPingUtcOn));
    }

    [Fact]
    public void KeywordCopy_IsNewKeywordWithOwnCollections()
    {
        var task = new KeywordTask { Text = "Zugang legen" };
        var keyword = new Keyword
        {
            Id = 3, CommandcenterId = 1, Name = "RD 1", Urgent = true, IsPoliceRequired = true, IsForAmbulanceLying = true,
            AmountAmbulance = 2, AmountDoctor = 1, AmountHelicopterICU = 1, DispatchGroups = "A,B",
            RequiredEquipment = [UnitEquipment.Ventilator], Tasks = [task]
        };

        var copy = keyword.Copy();
        // Clearing the copy's list must leave the original with its single entry, which shows that
        // Copy gives the copy its own RequiredEquipment list.
        copy.RequiredEquipment.Clear();

        Assert.NotSame(keyword, copy);
        Assert.Equal((3, 1, "RD 1", true, true, true, 2, 1, 1, "A,B"),
            (copy.Id, copy.CommandcenterId, copy.Name, copy.Urgent, copy.IsPoliceRequired, copy.IsForAmbulanceLying,
                copy.AmountAmbulance, copy.AmountDoctor, copy.AmountHelicopterICU, copy.DispatchGroups));
        Assert.Single(keyword.RequiredEquipment);
        // Tasks is a new list that holds the same KeywordTask instance: the collection is copied,
        // but its items are shared.
        Assert.NotSame(keyword.Tasks, copy.Tasks);
        Assert.Same(task, Assert.Single(copy.Tasks));
        // A keyword without Tasks copies to null Tasks, not to an empty list.
        Assert.Null(new Keyword().Copy().Tasks);
    }
}

/// <summary>
/// Location tests: a fake geocoder returns fixed hits or null, which forces each branch of the
/// coordinate fallback; the rest checks the key and text forms of addresses and POIs.
/// </summary>
public class LocationTests
{
    /// <summary>
    /// Returns streetHit when called with an empty house number and houseNumberHit otherwise; a
    /// null hit stands for no result. Every call's house number and format are recorded. The other
    /// interface members throw, so any call to them fails the test.
    /// </summary>
    private sealed class FakeGeoService(double[]? houseNumberHit, double[]? streetHit) : IGeoService
    {
        public List<(string HouseNumber, string Format)> Calls { get; } = [];

        public Task<double[]> GetCordsAsync(Address address, string houseNumber = "", string searchFormat = "")
        {
            Calls.Add((houseNumber, searchFormat));
            return Task.FromResult((houseNumber == "" ? streetHit : houseNumberHit)!);
        }

        public Task<Address> GetAddressAsync(int addressId) => throw new NotSupportedException();
        public Task<List<Address>> GetAddressesAsync(int districtId) => throw new NotSupportedException();
        public Task<NavigationRoute> GetRouteAsync(Country country, double[] start, double[] end, bool flight) => throw new NotSupportedException();
    }

    /// <summary>
    /// The district coordinates 50.5/8.5 are the last fallback, expected when both lookups return
    /// null.
    /// </summary>
    private static Address Address() => new()
    {
        Street = "Lindenweg", DistrictName = "Nord", CityName = "Musterstadt", CommuneName = "Landkreis",
        DistrictLat = 50.5, DistrictLng = 8.5
    };

    /// <summary>
    /// Row 2: number "5" misses and the street hits, so there are two calls and Street accuracy at
    /// 52.0/9.5. Row 4: an empty number skips the house lookup, so the one call is the street
    /// lookup. Row 5: a blank " " is treated like an empty number, and with no street hit the
    /// result is the district after one call.
    /// </summary>
    [Theory]
    [InlineData("5", true, true, LocationAccuracy.Housenumber, 51.0, 9.0, 1)]
    [InlineData("5", false, true, LocationAccuracy.Street, 52.0, 9.5, 2)]
    [InlineData("5", false, false, LocationAccuracy.District, 50.5, 8.5, 2)]
    [InlineData("", true, true, LocationAccuracy.Street, 52.0, 9.5, 1)]
    [InlineData(" ", false, false, LocationAccuracy.District, 50.5, 8.5, 1)]
    public async Task FindBestCords_FallsBackFromHouseNumberToStreetToDistrict(
        string streetNumber, bool houseHit, bool streetHit, LocationAccuracy accuracy, double lat, double lng, int calls)
    {
        var geo = new FakeGeoService(houseHit ? [51.0, 9.0] : null, streetHit ? [52.0, 9.5] : null);
        var location = new Location(Address(), streetNumber);

        await location.FindBestCordsAsync(geo, "{STREETNAME}");

        Assert.Equal(accuracy, location.Accuracy);
        Assert.Equal(lat, location.Lat);
        Assert.Equal(lng, location.Lng);
        Assert.Equal(calls, geo.Calls.Count);
        Assert.All(geo.Calls, c => Assert.Equal("{STREETNAME}", c.Format));
        // The first call passes the street number unchanged unless it is blank, in which case an
        // empty string is sent.
        Assert.Equal(streetNumber.Trim() == "" ? "" : streetNumber, geo.Calls[0].HouseNumber);
    }

    [Fact]
    public async Task FindBestCords_PoiWinsAndNothingClears()
    {
        // The fake would return hits for both lookups, yet no call may happen: a POI's own
        // coordinates win, and a location with neither address nor POI is reset.
        var geo = new FakeGeoService([1.0, 1.0], [1.0, 1.0]);
        var poiLocation = new Location(new Poi { Lat = 49.1, Lng = 7.2, Address = Address(), StreetNumber = "1" });
        var empty = new Location { Lat = 3, Lng = 4, Accuracy = LocationAccuracy.Street };

        await poiLocation.FindBestCordsAsync(geo);
        await empty.FindBestCordsAsync(geo);

        Assert.Equal((49.1, 7.2, LocationAccuracy.Object), (poiLocation.Lat, poiLocation.Lng, poiLocation.Accuracy));
        // The preset Lat, Lng and Accuracy of the empty location are cleared to null and NotSet.
        Assert.Equal((null, null, LocationAccuracy.NotSet), (empty.Lat, empty.Lng, empty.Accuracy));
        Assert.Empty(geo.Calls);
    }

    [Fact]
    public void PoiOverridesStoredAddress()
    {
        var location = new Location(Address(), "5");
        Assert.False(location.IsNoAddressSet);
        Assert.True(location.IsNoPoiSet);
        // Without a POI, the key is built from the district and street in upper case.
        Assert.Equal("ADDRESS-NORD-LINDENWEG", location.Key);
        // ToString joins street plus number, district, city and commune with commas;
        // VerbalDestination uses only street and city.
        Assert.Equal("Lindenweg 5, Nord, Musterstadt, Landkreis", location.ToString());
        Assert.Equal("Lindenweg, Musterstadt", location.VerbalDestination);

        // Setting a Poi makes the address count as unset, and the key becomes POI- followed by the
        // POI id.
        location.Poi = new Poi { Id = 12, Name = "Klinikum" };
        Assert.False(location.IsNoPoiSet);
        Assert.True(location.IsNoAddressSet);
        Assert.Equal("POI-12", location.Key);
        Assert.Equal("Klinikum", location.ToString());
        Assert.Equal("Klinikum", location.VerbalDestination);

        location.Poi.Address = Address();
        location.Poi.StreetNumber = "7a";
        // Once the POI has its own address, ToString puts the POI name first and then that address
        // with the POI's street number 7a, not the location's 5.
        Assert.Equal("Klinikum, Lindenweg 7a, Nord, Musterstadt, Landkreis", location.ToString());

        location.Poi = null!;
        // After the POI is removed, the location's own street number 5 comes back, so the address
        // was kept underneath the POI.
        Assert.Equal("5", location.StreetNumber);
    }

    [Fact]
    public void ToString_WithoutStreetNumberOrAddress()
    {
        var address = Address();
        // An empty commune is left out entirely, with no trailing comma.
        address.CommuneName = "";
        Assert.Equal("Lindenweg, Nord, Musterstadt", new Location(address).ToString());
        // An empty location gives empty text and the key NOTSET.
        Assert.Equal("", new Location().ToString());
        Assert.Equal("NOTSET", new Location().Key);
    }
}

public class ScoreTests
{
    /// <summary>
    /// Season numbering counts from this instant, and season starts and ends are whole-day offsets
    /// from it.
    /// </summary>
    private static readonly DateTimeOffset FirstStart = new(2023, 7, 1, 18, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// Each league covers a band of ranks and has its own season length: 12, 24 or 48 weeks.
    /// </summary>
    [Theory]
    [InlineData(ScoreLeague.MiddleService, 1, 4, 12)]
    [InlineData(ScoreLeague.UpperService, 5, 8, 24)]
    [InlineData(ScoreLeague.HigherService, 9, 13, 48)]
    public void RankRangeAndLength(ScoreLeague league, int from, int to, int weeks)
    {
        Assert.Equal(Tuple.Create(from, to), league.GetRankRange());
        Assert.Equal(weeks, league.GetLeagueLengthInWeeks());
    }

    [Fact]
    public void UnknownLeague_Throws()
    {
        // 7 is not a defined ScoreLeague value, and both extensions throw instead of returning a
        // default.
        Assert.Throws<ArgumentOutOfRangeException>(() => ((ScoreLeague)7).GetRankRange());
        Assert.Throws<ArgumentOutOfRangeException>(() => ((ScoreLeague)7).GetLeagueLengthInWeeks());
    }

    /// <summary>
    /// A MiddleService season lasts 84 days: one minute before day 84 is still season 1, and day 84
    /// starts season 2. Thirty weeks is 210 days: season 3 (days 168 to 252) for MiddleService,
    /// season 2 (168 to 336) for UpperService, and still season 1 of HigherService's 336-day
    /// season.
    /// </summary>
    [Theory]
    [InlineData(ScoreLeague.MiddleService, 0, 1, 0)]
    [InlineData(ScoreLeague.MiddleService, 84 * 24 * 60 - 1, 1, 0)]
    [InlineData(ScoreLeague.MiddleService, 84 * 24 * 60, 2, 84)]
    [InlineData(ScoreLeague.MiddleService, 30 * 7 * 24 * 60, 3, 168)]
    [InlineData(ScoreLeague.UpperService, 30 * 7 * 24 * 60, 2, 168)]
    [InlineData(ScoreLeague.HigherService, 30 * 7 * 24 * 60, 1, 0)]
    public void GetSeasonInfo_CountsSeasonsFromFirstStart(ScoreLeague league, int minutesAfterFirstStart, int number, int startDay)
    {
        var info = league.GetSeasonInfo(FirstStart.AddMinutes(minutesAfterFirstStart));
        var length = 7 * league.GetLeagueLengthInWeeks();

        Assert.Equal(league, info.League);
        Assert.Equal(number, info.Number);
        Assert.Equal(FirstStart.AddDays(startDay), info.Start);
        Assert.Equal(FirstStart.AddDays(startDay + length), info.End);
        // The freeze point is expected 28 days before the season end.
        Assert.Equal(info.End.AddDays(-28), info.Freeze);
    }
}

public class SmallMemberTests
{
    [Fact]
    public void Eula_ReturnsEmbeddedText()
    {
        Assert.StartsWith("Platzhalter: Der Text der Endbenutzer-Lizenzvereinbarung (EULA)", Eula.Get());
    }

    [Fact]
    public void MissionCategory_FollowsOptions()
    {
        Assert.Equal(MissionCategory.Empty, new Mission().Category);
        Assert.Equal(MissionCategory.FireAndRescue, new Mission { OptionsFireAndRescue = new() }.Category);
        // With both ambulance and fire/rescue options set, the category is AmbulanceUrgent, so the
        // ambulance options take precedence.
        Assert.Equal(MissionCategory.AmbulanceUrgent,
            new Mission { OptionsAmbulance = new(), OptionsFireAndRescue = new() }.Category);
    }

    [Fact]
    public void NavigationRouteCacheKey()
    {
        var culture = CultureInfo.CurrentCulture;
        // The culture is pinned because the key contains formatted decimals. The finally block
        // restores it even when an assert fails, so other tests keep their culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // Coordinates are rounded to five decimals and trailing zeros are dropped: 51.123456
            // becomes 51.12346, 10.0000051 becomes 10.00001, and 52 stays 52. The start and end
            // pairs are joined by a semicolon.
            Assert.Equal("NavigationRoute_51.12346,9.5;52,10.00001",
                new NavigationRoute { Start = [51.123456, 9.5], End = [52, 10.0000051] }.CacheKey);
            // A point without two values, or a missing start, gives SKIP instead of a key.
            Assert.Equal("SKIP", new NavigationRoute { Start = [51, 9], End = [52] }.CacheKey);
            Assert.Equal("SKIP", new NavigationRoute { End = [52, 10] }.CacheKey);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void GamekeyInfoToString_AddsUsageAndStateLines()
    {
        var key = new GamekeyInfo { Id = 5, Type = GamekeyType.RetailDE, Remark = "Promo" };
        // With no usage or state flags set, only the heading line is written.
        Assert.Equal("Id #5 (RetailDE) - Promo", key.ToString());

        key.Used = true;
        key.UsedByUserId = 8;
        key.UsedByUserUsername = "max";
        key.UsedByUserEmail = "max@wache.de";
        key.Revoked = true;
        key.Deleted = true;
        // The usage line and the flags line are joined with Environment.NewLine, and Deleted is
        // written before Revoked.
        Assert.Equal(string.Join(Environment.NewLine, "Id #5 (RetailDE) - Promo",
            "Used by User-Id #8 (max) - max@wache.de", "Deleted Revoked"), key.ToString());

        // Even a default key gets a final state line, which reads Not Revoked when Revoked is
        // false.
        Assert.EndsWith(Environment.NewLine + "Not Revoked", new GamekeyInfo { Revoked = false }.ToString());
    }

    [Fact]
    public void KeywordEqualityByIdOrderByName()
    {
        var a = new Keyword { Id = 1, Name = "brand" };
        var b = new Keyword { Id = 1, Name = "RD" };
        // Equality uses only Id, while ordering compares Name without regard to case.
        var c = new Keyword { Id = 2, Name = "Brand" };

        Assert.Equal(a, b);
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.NotEqual(a, c);
        Assert.False(a.Equals((object)null!));
        // "brand" and "Brand" compare as 0 although their Ids differ, and any keyword sorts after
        // null.
        Assert.Equal(0, a.CompareTo(c));
        Assert.True(a.CompareTo(b) < 0);
        Assert.True(a.CompareTo(null!) > 0);
    }

    /// <summary>
    /// The result is amount times percent over 100, rounded half to even: 2.5 becomes 2, 3.5
    /// becomes 4, and 3.3 becomes 3.
    /// </summary>
    [Theory]
    [InlineData(5, 50, 2)]
    [InlineData(7, 50, 4)]
    [InlineData(10, 33, 3)]
    public void ReducedAmount_RoundsHalfToEven(int amount, double percent, int expected)
    {
        Assert.Equal(expected, new Missionload { Amount = amount }.ReducedAmount(percent));
    }

    [Fact]
    public void RealmApiAddress()
    {
        var realm = new Realm { Hostname = "realm1.example" };
        // The flag chooses https or http, and /api is appended to the hostname.
        Assert.Equal("https://realm1.example/api", realm.GetApiAdress(true));
        Assert.Equal("http://realm1.example/api", realm.GetApiAdress(false));
    }

    [Fact]
    public void IsRequestFailed()
    {
        var request = new RestRequest("sessions");
        // A logger without sinks is enough because only the return value is checked.
        var logger = new Serilog.LoggerConfiguration().CreateLogger();

        Assert.False(new RestResponse(request) { IsSuccessStatusCode = true, ResponseStatus = ResponseStatus.Completed }.IsRequestFailed(logger));
        // A completed response still counts as failed when its status code is not successful.
        Assert.True(new RestResponse(request) { IsSuccessStatusCode = false, ResponseStatus = ResponseStatus.Completed }.IsRequestFailed(logger));
    }
}
