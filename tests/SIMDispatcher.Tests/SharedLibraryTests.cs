/*
 * Unit tests for the shared library's models, extension methods and helpers, with no server
 * involved. ClientError is checked for how it classifies exception messages and localises its
 * text. Enum display texts and enum lists are checked across cultures. Commandcenter validation is
 * driven from a Setup that passes every rule, and each theory row breaks exactly one rule and
 * expects its findings. Unit classification, duty periods across weekdays and midnight, and the
 * half-open hour range helper are checked through tables of traced cases.
 */
using System.Collections.ObjectModel;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;

namespace SIMDispatcher.Tests;

/// <summary>
/// Checks that ClientError maps the wrapped exception's message to an error code and a text.
/// </summary>
public class ClientErrorTests
{
    /// <summary>
    /// A JSON body's Error number picks the code, "Unauthorized" gives NoPermission, "0" gives
    /// NoInternetConnection, and any other text gives UnknownError; the rows with "de" and "de-DE"
    /// still expect the English texts.
    /// </summary>
    [Theory]
    [InlineData("{\"Error\":9,\"Message\":\"Falsches Passwort\"}", "", Errorcode.CredentialsInvalid, "Username or Password incorrect.")]
    [InlineData("{\"Error\":11,\"Message\":\"abgelaufen\"}", "de-DE", Errorcode.TokenExpired, "Token expired")]
    [InlineData("Unauthorized", "", Errorcode.NoPermission, "No permission for requested resource")]
    [InlineData("0", "de", Errorcode.NoInternetConnection, "No Internet connection. Please check your Internet connection and try again")]
    [InlineData("Bad Gateway", "", Errorcode.UnknownError, "An unknown error has occured. Please contact the SimDispatcher Support.")]
    public void FromException_ClassifiesTheMessage(string message, string language, Errorcode code, string text)
    {
        var inner = new Exception(message);

        var error = new ClientError(inner, language);

        Assert.Equal(code, error.Code);
        Assert.Equal(text, error.Message);
        // The original exception stays reachable as InnerException.
        Assert.Same(inner, error.InnerException);
    }

    [Fact]
    public void FromErrorcode_UsesItsLocalisedText()
    {
        var error = new ClientError(Errorcode.AccountLocked, "de");

        Assert.Equal(Errorcode.AccountLocked, error.Code);
        Assert.Equal("Your account is locked.", error.Message);
        // ToString joins the code name and the message with a colon and a space.
        Assert.Equal("AccountLocked: Your account is locked.", error.ToString());
    }
}

public class EnumDisplayTests
{
    /// <summary>
    /// Null, empty, a real culture and an invalid culture name must all give the same text.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("de-DE")]
    [InlineData("no such culture!")]
    public void GetDisplayDescription_ReadsResourceOrFallsBackToMemberName(string? culture)
    {
        // Null selects the overload without a culture, so both overloads are covered.
        string Text(Enum e) => culture == null ? e.GetDisplayDescription() : e.GetDisplayDescription(culture);

        Assert.Equal("Leitstelle für Rettungsdienst", Text(CommandcenterCategory.Einsatzleitstelle));
        Assert.Equal("Username or Password incorrect.", Text(Errorcode.CredentialsInvalid));
        Assert.Equal("Germany", Text(Country.Germany));
        // A member with no resource text falls back to its own name.
        Assert.Equal("NotSet", Text(PoiCategory.NotSet));
    }

    [Fact]
    public void EnumCollection_ListsMembersWithoutUnsetCountryAndLanguage()
    {
        var lists = new EnumCollection();

        // Countries and languages leave out their unset members and keep declaration order.
        Assert.Equal(new[] { Country.Germany, Country.Austria, Country.Switzerland, Country.Netherlands,
            Country.UnitedKingdom, Country.UnitedStatesOfAmerica, Country.France }, lists.Countries);
        Assert.Equal(new[] { Language.de_DE, Language.de_AT, Language.de_CH }, lists.Languages);
        Assert.Equal(new[] { SessionAccess.Private, SessionAccess.Friends, SessionAccess.Public }, lists.SessionAccesses);
        Assert.Equal(21, lists.CommandcenterCategories.Count);
        Assert.Equal(12, lists.CommandcenterOptions.Count);
        Assert.Equal(33, lists.UnitCategories.Count);
    }
}

public class CommandcenterExtensionsTests
{
    /// <summary>
    /// Both drive-time notes start with this text, so the theory filters them out to count only the
    /// rule findings.
    /// </summary>
    private const string DriveInfo = "Eine Strecke";

    /// <summary>
    /// Valid against every rule, so GetErrors returns only the two drive-time notes; each theory
    /// row then changes one thing.
    /// </summary>
    private sealed class Setup
    {
        public Commandcenter Commandcenter = new()
        {
            Name = "Musterstadt", AddressId = 1, MaxPlayers = 4, KeywordsPerOperation = 3, DispatchAmbulance = true,
            ResponseTimeMainMin = 1, ResponseTimeMainMax = 3, ResponseTimeSecondMin = 2, ResponseTimeSecondMax = 5,
            CallTextEmergency = "Notruf", CallNumberEmergency = "112",
            Areas = [new CommandcenterArea { DistrictName = "Nord", Increase = 2 }],
            Languages = [Language.de_DE],
            PatientHospitalizationPercent = 40, PatientHospitalDischargePercent = 30,
            PatientHospitalTransferPercent = 20, PatientHospitalAmbulantPercent = 10,
            UnitSpeedCarPercent = 150, UnitSpeedTruckPercent = 30, UnitSpeedCarSirenePercent = 250, UnitSpeedTruckSirenePercent = 100
        };
        public List<Unit> Units = [new Unit { Id = 1, Callsign = "RTW 1", RadiogroupId = 1, PoiId = 1 }];
        /// <summary>
        /// The Altenheim's fire alarm system pairs with the keyword below that serves fire alarm
        /// systems. The second Krankenhaus is external and has a department. Indexes 1, 5 and 6 are
        /// changed by theory rows.
        /// </summary>
        public List<Poi> Pois =
        [
            Poi(PoiCategory.Altenheim, p => p.FireAlarmSystem = true), Poi(PoiCategory.Arztpraxis),
            Poi(PoiCategory.Dialysezentrum), Poi(PoiCategory.AmbulantesZentrum), Poi(PoiCategory.Rehaklinik),
            Poi(PoiCategory.Krankenhaus, p => p.MaxCareHospital = true),
            Poi(PoiCategory.Krankenhaus, p => { p.ExternalHospital = true; p.HospitalDepartments = [PoiHospitalDepartment.Augenheilkunde]; })
        ];
        public List<Statuspage> Statuspages = [new Statuspage { Units = [new StatuspageUnit { UnitId = 1 }] }];
        public List<Missionload> Missionloads = [new Missionload { Amount = 3 }];
        public List<Keyword> Keywords = [new Keyword { IsForAmbulanceLying = true, IsForAmbulanceSitting = true, IsForFireAlarmSystem = true }];
        public List<Radiogroup> Radiogroups = [new Radiogroup { Id = 1, IsCommandcenterCallGroup = true }];

        /// <summary>
        /// Builds a valid Poi at fixed coordinates and lets a row adjust it.
        /// </summary>
        private static Poi Poi(PoiCategory category, Action<Poi>? change = null)
        {
            var poi = new Poi { Category = category, Name = category.ToString(), Lat = 51, Lng = 9 };
            change?.Invoke(poi);
            return poi;
        }

        public List<CommandcenterError> Errors() =>
            Commandcenter.GetErrors(Units, Pois, Statuspages, Missionloads, Keywords, Radiogroups);
    }

    [Fact]
    public void GetErrors_MostlyEmptyCommandcenter()
    {
        // Null lists are accepted and count as missing, giving 13 errors, 5 warnings and 2 notes.
        var errors = new Commandcenter().GetErrors(null, null, null, null, null, null);

        Assert.Equal(13, errors.Count(e => e.Level == CommandcenterErrorLevel.Error));
        Assert.Equal(5, errors.Count(e => e.Level == CommandcenterErrorLevel.Warning));
        Assert.Equal(2, errors.Count(e => e.Level == CommandcenterErrorLevel.Information));
        Assert.Contains(errors, e => e.Text == "Die Leitstelle hat keinen Namen.");
        Assert.Contains(errors, e => e.Text == "Es sind keine Digitalfunkgruppen angelegt. Es können keine Rettungsmittel zugeordnet werden.");
        // The drive-time notes come last, so the one without special rights is second to last.
        Assert.Contains("OHNE Sonder-/ Wegerechte in 6 Minuten (PKW) und 6 Minuten (LKW)", errors[^2].Text);
    }

    [Fact]
    public void GetErrors_CompleteSetupGivesOnlyDriveTimeNotes()
    {
        var errors = new Setup().Errors();

        Assert.Equal(2, errors.Count);
        Assert.All(errors, e => Assert.Equal(CommandcenterErrorLevel.Information, e.Level));
        // The base duration is 12 minutes: a car at 150% gives 18, and a truck at 30% gives 6.
        Assert.Contains("OHNE Sonder-/ Wegerechte in 18 Minuten (PKW) und 6 Minuten (LKW)", errors[0].Text);
        // With siren, the car's 250% gives 24 and the truck's 100% gives 12.
        Assert.Contains("MIT Sonder-/ Wegerechte in 24 Minuten (PKW) und 12 Minuten (LKW)", errors[1].Text);
    }

    [Theory]
    [InlineData("name", CommandcenterErrorLevel.Error, "verbotene Wörter", 1)]
    [InlineData("responsetime", CommandcenterErrorLevel.Error, "Ausrückezeit (max)", 1)]
    [InlineData("slots", CommandcenterErrorLevel.Error, "Slot-Nummer 4", 2)]
    [InlineData("area", CommandcenterErrorLevel.Information, "Einsatzaufkommen von 0", 1)]
    [InlineData("keyword", CommandcenterErrorLevel.Warning, "\"Brandmeldeanlage\"", 1)]
    [InlineData("coordinates", CommandcenterErrorLevel.Error, "Koordinanten", 1)]
    [InlineData("departments", CommandcenterErrorLevel.Warning, "keine Fachabteilungen", 1)]
    [InlineData("hospitals", CommandcenterErrorLevel.Error, "mindestens 2 Krankenhäuser", 1)]
    [InlineData("periods", CommandcenterErrorLevel.Warning, "keine Dienstzeiten angegeben", 1)]
    [InlineData("badperiod", CommandcenterErrorLevel.Warning, "falsche Stunden", 1)]
    [InlineData("doctor", CommandcenterErrorLevel.Error, "kein Abholpunkt", 1)]
    [InlineData("callgroups", CommandcenterErrorLevel.Error, "mehrere oder keine Anrufgruppen", 1)]
    [InlineData("statuspage", CommandcenterErrorLevel.Information, "in keiner Statusseite", 1)]
    [InlineData("percent", CommandcenterErrorLevel.Error, "100%", 1)]
    public void GetErrors_ReportsEachBrokenRule(string broken, CommandcenterErrorLevel level, string fragment, int count)
    {
        var setup = new Setup();
        var cc = setup.Commandcenter;
        switch (broken)
        {
            case "name": cc.Name = "ILS Teststadt"; break;
            // Setting max equal to min breaks the response-time rule.
            case "responsetime": cc.ResponseTimeMainMax = cc.ResponseTimeMainMin; break;
            // The two entries numbered 4 produce two findings; the single 5 produces none.
            case "slots": cc.CustomEquipments = [new() { Number = 4 }, new() { Number = 4 }, new() { Number = 5 }]; break;
            case "area": cc.Areas![0].Increase = 0; break;
            case "keyword": setup.Keywords[0].IsForFireAlarmSystem = false; break;
            // Only the longitude moves the Arztpraxis away from the others.
            case "coordinates": setup.Pois[1].Lng = 25; break;
            case "departments": setup.Pois[6].HospitalDepartments = []; break;
            // Leaves one hospital, and it is external.
            case "hospitals": setup.Pois[5].ExternalHospital = true; setup.Pois.RemoveAt(6); break;
            case "periods": setup.Units[0].DutyOptions = UnitDutyOptions.OnlyOnPeriods; setup.Units[0].Dutyperiods = []; break;
            case "badperiod": setup.Units[0].Dutyperiods = [new UnitDutyperiod { HourStart = 8, HourEnd = 25 }]; break;
            case "doctor": setup.Units[0].DoctorOption = UnitDoctorOption.PickUpAtPoi; break;
            case "callgroups": setup.Radiogroups.Add(new Radiogroup { Id = 2, IsCommandcenterCallGroup = true }); break;
            case "statuspage": setup.Statuspages[0].Units.Clear(); break;
            // 40 + 30 + 20 + 11 = 101, no longer 100%.
            case "percent": cc.PatientHospitalAmbulantPercent = 11; break;
        }

        // The drive-time notes are always present, so they are removed before counting.
        var findings = setup.Errors().Where(e => !e.Text.StartsWith(DriveInfo)).ToList();

        Assert.Equal(count, findings.Count);
        Assert.All(findings, e =>
        {
            Assert.Equal(level, e.Level);
            Assert.Contains(fragment, e.Text);
        });
    }

    [Theory]
    [InlineData(false, false, 18)]
    [InlineData(true, false, 6)]
    [InlineData(false, true, 24)]
    [InlineData(true, true, 12)]
    public void CalculateAdjustedDriveDuration_UsesSelectedPercentClampedTo50To200(bool isTruck, bool siren, double expected)
    {
        var cc = new Setup().Commandcenter;
        // Traced on a 12-minute base: car 150% gives 18, truck 30% is raised to 50% giving 6, car
        // with siren 250% is cut to 200% giving 24, and truck with siren 100% gives 12. The 9 sets
        // the decimal precision of the comparison.
        Assert.Equal(expected, cc.CalculateAdjustedDriveDuration(12, isTruck, siren), 9);
    }

    [Fact]
    public void GetFullName_PrefixesCategoryText()
    {
        // The category's display text, a space and the name; Session is handled the same way.
        Assert.Equal("Leitstelle für Rettungsdienst Nord",
            new Commandcenter { Category = CommandcenterCategory.Einsatzleitstelle, Name = "Nord" }.GetFullName());
        Assert.Equal("Krankentransport Koordinierungsstelle Süd",
            new Session { Category = CommandcenterCategory.Koordinierungsstelle, Name = "Süd" }.GetFullName());
    }
}

public class UnitTests
{
    [Theory]
    [InlineData(UnitCategory.RTW, "AT", 0)]
    [InlineData(UnitCategory.SRTW, "AT", 0)]
    [InlineData(UnitCategory.KTW, "RT", 0)]
    [InlineData(UnitCategory.MZF, "ART", 0)]
    [InlineData(UnitCategory.NAW, "ADST", 0)]
    [InlineData(UnitCategory.NEF, "DS", 0)]
    [InlineData(UnitCategory.ITH, "DHT", 0)]
    [InlineData(UnitCategory.RTH, "DSHT", 0)]
    [InlineData(UnitCategory.HLF, "F", 0)]
    [InlineData(UnitCategory.KDOW, "F", 1)]
    [InlineData(UnitCategory.GEBM, "F", 2)]
    [InlineData(UnitCategory.ELW1, "F", 3)]
    [InlineData(UnitCategory.ELW2, "F", 4)]
    [InlineData(UnitCategory.LNA, "", 0)]
    public void Classification(UnitCategory category, string flags, int commanderLevel)
    {
        var unit = new Unit { Category = category };
        // Builds one letter per true predicate in a fixed order, so a row's flags string states
        // every classification at once. For example, NEF gives "DS": a doctor that is also used
        // for suggestion, but not an ambulance and not transporting patients.
        var actual = string.Concat(
            unit.IsAmbulance() ? "A" : "", unit.IsAmbulanceRegular() ? "R" : "", unit.IsDoctor() ? "D" : "",
            unit.IsDoctor(forDoctorSuggestion: true) ? "S" : "", unit.IsFirefighter() ? "F" : "",
            unit.IsHelicopter() ? "H" : "", unit.CanTransportPatient() ? "T" : "");

        Assert.Equal(flags, actual);
        // Only the command units KDOW to ELW2 have levels 1 to 4; every other row expects 0.
        Assert.Equal(commanderLevel, unit.CommanderLevel);
    }

    [Fact]
    public void CategoryDisplay_PrefersNonBlankOverride()
    {
        var unit = new Unit { Callsign = "RTW 1", Category = UnitCategory.RTW, CategoryOverride = " " };
        // An override of whitespace counts as none.
        Assert.Equal("RTW", unit.CategoryDisplay);

        unit.CategoryOverride = "Rettungswagen";
        // A non-blank override is appended to the callsign in parentheses.
        Assert.Equal("RTW 1 (Rettungswagen)", unit.ToString());
    }

    [Fact]
    public void ReactiveProperty_RaisesOncePerChange()
    {
        var unit = new Unit();
        var raised = new List<string?>();
        unit.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        unit.Callsign = "RTW 1";
        unit.Callsign = "RTW 1";
        unit.Callsign = "RTW 2";

        // Setting the same value again raises nothing, so two changes give two events.
        Assert.Equal(new[] { nameof(Unit.Callsign), nameof(Unit.Callsign) }, raised);
    }
}

public class DutyPeriodTests
{
    // 3 June 2024 is a Monday.
    private static readonly DateTime Monday = new(2024, 6, 3);

    private static readonly UnitDutyperiod Day = new() { Day = DayOfWeek.Monday, HourStart = 8, HourEnd = 16, MinuteEnd = 30 };
    /// <summary>
    /// Ends before it starts, so it runs past midnight into Tuesday morning.
    /// </summary>
    private static readonly UnitDutyperiod Night = new() { Day = DayOfWeek.Monday, HourStart = 20, HourEnd = 6 };

    /// <summary>
    /// The Wednesday period is never matched by the Monday and Tuesday cases.
    /// </summary>
    private static Unit Unit() => new() { Dutyperiods = [Day, Night, new UnitDutyperiod { Day = DayOfWeek.Wednesday, HourStart = 9, HourEnd = 12 }] };

    [Fact]
    public void DutyperiodsFromDayOfWeek_AddsOvernightPeriodOfPreviousDay()
    {
        var unit = Unit();

        Assert.Equal(new[] { Day, Night }, unit.DutyperiodsFromDayOfWeek(DayOfWeek.Monday));
        // Monday's overnight period also counts for Tuesday.
        Assert.Equal(new[] { Night }, unit.DutyperiodsFromDayOfWeek(DayOfWeek.Tuesday));
        Assert.Empty(unit.DutyperiodsFromDayOfWeek(DayOfWeek.Sunday));
        Assert.Empty(new Unit().DutyperiodsFromDayOfWeek(DayOfWeek.Monday));
    }

    /// <summary>
    /// Day ends at 16:30 exclusive and Night at 06:00 exclusive. Tuesday 20:30 is off duty because
    /// only Monday has an evening period, and Wednesday 03:00 is off duty because Tuesday has no
    /// overnight period.
    /// </summary>
    [Theory]
    [InlineData(0, 12, 0, "Day")]
    [InlineData(0, 16, 29, "Day")]
    [InlineData(0, 16, 30, null)]
    [InlineData(0, 7, 0, null)]
    [InlineData(0, 21, 0, "Night")]
    [InlineData(1, 20, 30, null)]
    [InlineData(1, 3, 0, "Night")]
    [InlineData(1, 5, 59, "Night")]
    [InlineData(1, 6, 0, null)]
    [InlineData(2, 3, 0, null)]
    public void CurrentDutyPeriod(int dayOffset, int hour, int minute, string? expected)
    {
        var gametime = Monday.AddDays(dayOffset).AddHours(hour).AddMinutes(minute);
        var period = Unit().CurrentDutyPeriod(gametime);

        Assert.Same(expected switch { "Day" => Day, "Night" => Night, _ => null }, period);
        // The boolean check must agree with whether a period was found.
        Assert.Equal(expected != null, Unit().HasApplicableDutyperiodForGametime(gametime));
    }

    [Fact]
    public void CurrentDutyPeriod_NoGametime()
    {
        // DateTime.MinValue gives no period.
        Assert.Null(Unit().CurrentDutyPeriod(DateTime.MinValue));
    }

    [Fact]
    public void UpcomingStartAndEndOfShift()
    {
        var unit = Unit();

        Assert.Equal(Monday.AddHours(8), unit.GametimeUpcomingStartOfShift(Monday.AddHours(7)));
        Assert.Equal(Monday.AddHours(20), unit.GametimeUpcomingStartOfShift(Monday.AddHours(10)));
        // Null at Monday 21:00 and Tuesday 03:00, when no period of that weekday starts later.
        Assert.Null(unit.GametimeUpcomingStartOfShift(Monday.AddHours(21)));
        Assert.Null(unit.GametimeUpcomingStartOfShift(Monday.AddDays(1).AddHours(3)));
        // 16.5 hours is the Day period's end at 16:30.
        Assert.Equal(Monday.AddHours(16.5), unit.GametimeUpcomingEndOfShift(Monday.AddHours(12)));
        Assert.Equal(Monday.AddDays(1).AddHours(6), unit.GametimeUpcomingEndOfShift(Monday.AddDays(1).AddHours(3)));
        // At Monday 21:00 the running Night period ends on Tuesday at 06:00.
        Assert.Equal(Monday.AddDays(1).AddHours(6), unit.GametimeUpcomingEndOfShift(Monday.AddHours(21)));
        // At 17:00 no period is running, so there is no end.
        Assert.Null(unit.GametimeUpcomingEndOfShift(Monday.AddHours(17)));
    }
}

public class HourIsBetweenTests
{
    /// <summary>
    /// The range includes min and excludes max; when min is greater than max it wraps past
    /// midnight, so 22 to 6 covers 22 to 5. Equal bounds of 0 cover hour 13, while equal bounds of
    /// 5 exclude hour 5.
    /// </summary>
    [Theory]
    [InlineData(13, 0, 0, true)]
    [InlineData(8, 8, 17, true)]
    [InlineData(16, 8, 17, true)]
    [InlineData(17, 8, 17, false)]
    [InlineData(7, 8, 17, false)]
    [InlineData(22, 22, 6, true)]
    [InlineData(23, 22, 6, true)]
    [InlineData(3, 22, 6, true)]
    [InlineData(6, 22, 6, false)]
    [InlineData(12, 22, 6, false)]
    [InlineData(5, 5, 5, false)]
    public void MinMax_HalfOpenRangeWrappingPastMidnight(int hour, int min, int max, bool expected)
    {
        Assert.Equal(expected, HourIsBetween.MinMax(hour, min, max));
    }

    [Fact]
    public void MinMax_NullBoundsCountAsZero()
    {
        // Null bounds behave as 0: both null covers 23, and null to 6 covers 3 but not 7.
        Assert.True(HourIsBetween.MinMax(23, null, null));
        Assert.True(HourIsBetween.MinMax(3, null, 6));
        Assert.False(HourIsBetween.MinMax(7, null, 6));
    }
}
