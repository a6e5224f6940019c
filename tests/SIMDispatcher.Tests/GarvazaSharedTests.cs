/*
 * Unit tests pin the behaviour of the shared library: the AES and hash helpers of CryptoService,
 * Coordinates distances, the string, date and list extensions, XML round trips and PList paging.
 * Most tests call the library directly. The first crypto test instead resolves ICryptoService from
 * a ServiceCollection that is configured through AddCryptoService. Expected values are fixed
 * outputs, so any change in encoding, rounding or unit constants shows up as a failing assertion.
 */
using System.Globalization;
using GARVAZA.Shared.Extensions;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;
using GARVAZA.Shared.Options;
using GARVAZA.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xml = GARVAZA.Shared.Serializer.XmlSerializer;

namespace SIMDispatcher.Tests;

public class CryptoServiceTests
{
    /// <summary>
    /// Base64 key and IV handed to the options in the first test; the expected cipher text below
    /// holds only for exactly these two values.
    /// </summary>
    private const string Key = "AAECAwQFBgcICQoLDA0ODxAREhMUFRYXGBkaGxwdHh8=";
    private const string Iv = "AAECAwQFBgcICQoLDA0ODw==";

    [Fact]
    public void AddCryptoService_EncryptsWithConfiguredKeyAndDecryptsBack()
    {
        using var provider = new ServiceCollection()
            .AddCryptoService(o => { o.AesKey = Key; o.AesIv = Iv; })
            .BuildServiceProvider();
        var crypto = provider.GetRequiredService<ICryptoService>();

        // Resolving twice from one provider yields the same instance, so one service object is
        // shared per provider.
        Assert.Same(crypto, provider.GetRequiredService<ICryptoService>());
        // AES-256-CBC/PKCS7 of the text with key 00..1f and IV 00..0f, computed with openssl enc.
        Assert.Equal("z46fcvJIwVmtDFL1jGz/b5GhKrPAIvXUDxoumkWUQka=", crypto.EncryptWithAes("Geheimes Passwort 1"));
        // When key and IV come from the options, the out overload reports neither of them back, so
        // both out values stay null; decrypting the umlaut text shows that non-ASCII characters
        // survive the round trip.
        var cipher = crypto.EncryptWithAes("Grüße, Wache 7", out var usedKey, out var usedIv);
        Assert.Null(usedKey);
        Assert.Null(usedIv);
        Assert.Equal("Grüße, Wache 7", crypto.DecryptWithAes(cipher));
    }

    [Fact]
    public void EmptyOptions_MakeAndKeepAKey()
    {
        var crypto = new CryptoService(Options.Create(new CryptoServiceOptions()));
        // With empty options there is no key yet, so decrypting fails until an encryption has
        // produced one.
        Assert.Throws<InvalidOperationException>(() => crypto.DecryptWithAes("AAAA"));

        // The first encryption creates a key and IV and hands them out; 32 and 16 bytes are the
        // AES-256 key size and the AES block size.
        var first = crypto.EncryptWithAes("abc", out var key, out var iv);

        Assert.Equal(32, Convert.FromBase64String(key).Length);
        Assert.Equal(16, Convert.FromBase64String(iv).Length);
        Assert.Equal("abc", crypto.DecryptWithAes(first));
        // Encrypting the same text again gives the same cipher text, so the generated key and IV
        // are kept and reused rather than made anew on each call.
        Assert.Equal(first, crypto.EncryptWithAes("abc"));
    }

    /// <summary>
    /// Each row gives the text, its SHA-256 as base64 and its SHA-1 as upper-case hex; the umlaut
    /// row shows that the hashes are taken over UTF-8 bytes.
    /// </summary>
    [Theory]
    [InlineData("abc", "ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", "A9993E364706816ABA3E25717850C26C9CD0D89D")]
    [InlineData("Grüße", "+D4Dl5bGRToQ9VGeOf0ROQFXIxahqOoHy1JdKAHf0HQ=", "F649751D6E1BB46F8C86A8E0300237C33DF07074")]
    public void Hashes_AreOfTheUtf8Bytes(string text, string sha256Base64, string sha1Hex)
    {
        Assert.Equal(sha256Base64, CryptoService.ToSha256(text));
        Assert.Equal(sha1Hex, CryptoService.ToSha1(text));
    }
}

public class CoordinatesTests
{
    [Fact]
    public void DistanceTo_DefaultsToKilometres()
    {
        var berlin = new Coordinates(52.52, 13.405);
        // Haversine with the radius the code implies (60 * 1.1515 * 180 / pi miles).
        Assert.Equal(255.2379, berlin.DistanceTo(new Coordinates(53.5511, 9.9937)), 3);
    }

    [Fact]
    public void DistanceTo_ConvertsFromMilesIntoTheChosenUnit()
    {
        var a = new Coordinates(50, 8);
        var b = new Coordinates(51, 8);
        // One degree of arc is 60 nautical miles of 1.1515 statute miles each.
        Assert.Equal(69.09, a.DistanceTo(b, Coordinates.UnitOfLength.Miles), 6);
        // Meters and nautical miles are the mile figure multiplied by 1609.34 and 0.8684, so each
        // expected value is written as 69.09 times its factor.
        Assert.Equal(69.09 * 1609.34, a.DistanceTo(b, Coordinates.UnitOfLength.Meters), 4);
        Assert.Equal(69.09 * 0.8684, a.DistanceTo(b, Coordinates.UnitOfLength.NauticalMiles), 6);
    }

    [Fact]
    public void DistanceTo_SamePointIsZero()
    {
        // Identical points must give zero, checked only to three decimals so that floating
        // rounding in the formula is tolerated.
        Assert.Equal(0, new Coordinates(47.06, 15.44).DistanceTo(new Coordinates(47.06, 15.44)), 3);
    }
}

public class StringExtensionsTests
{
    [Fact]
    public void GetBetween_ReturnsTextBetweenFirstStartAndFollowingEnd()
    {
        // Only the first start marker and the first end marker after it count, so the second bold
        // pair is ignored.
        Assert.Equal("Wache 1", "<b>Wache 1</b> und <b>Wache 2</b>".GetBetween("<b>", "</b>"));
        Assert.Equal("", "ohne Marker".GetBetween("[", "]"));
        // An end marker that appears only before the start marker counts as missing and gives an
        // empty string.
        Assert.Equal("", "a]b[c".GetBetween("[", "]"));
        // A whitespace-only source or marker throws ArgumentNullException rather than returning an
        // empty string.
        Assert.Throws<ArgumentNullException>(() => " ".GetBetween("[", "]"));
        Assert.Throws<ArgumentNullException>(() => "a[b]".GetBetween("", "]"));
        Assert.Throws<ArgumentNullException>(() => "a[b]".GetBetween("[", " "));
    }

    /// <summary>
    /// The last marker wins: "status=3=7" gives "7"; a marker at the very end gives an empty
    /// string, as does a missing marker.
    /// </summary>
    [Theory]
    [InlineData("status=3=7", "=", "7")]
    [InlineData("endet mit:", ":", "")]
    [InlineData("kein Marker", "#", "")]
    public void GetAfter_UsesLastMarker(string source, string marker, string expected)
    {
        Assert.Equal(expected, source.GetAfter(marker));
    }

    /// <summary>
    /// Row one: line breaks and tabs collapse into single spaces and the ends are trimmed, with -1
    /// setting no length limit. Row two cuts to four characters ("abc ") and then trims to "abc".
    /// Row three keeps the newline when removeReturn is false, and length 0 does not cut. Row four:
    /// whitespace only becomes empty.
    /// </summary>
    [Theory]
    [InlineData("  a\r\n\t b\nc  ", -1, true, "a b c")]
    [InlineData("abc defgh", 4, true, "abc")]
    [InlineData(" a\nb ", 0, false, "a\nb")]
    [InlineData(" \r\n ", 5, true, "")]
    public void SafeUserInput_CollapsesCutsAndTrims(string input, int maxLength, bool removeReturn, string expected)
    {
        Assert.Equal(expected, input.SafeUserInput(maxLength, removeReturn));
    }

    [Fact]
    public void Casing()
    {
        // UppercaseFirst trims before raising the first letter and leaves the rest alone;
        // CapitalizeFirst also raises the first letter after each '.', '?' and '!', skipping the
        // digit, so "? 3 gut" becomes "? 3 Gut".
        Assert.Equal("Hallo welt", "  hallo welt ".UppercaseFirst());
        Assert.Equal("a", "a".UppercaseFirst());
        Assert.Equal("Hallo welt. Wie geht's? 3 Gut! Ja", "hallo welt. wie geht's? 3 gut! ja".CapitalizeFirst());
    }

    /// <summary>
    /// Seven characters with at least one digit pass; letters alone, or fewer than seven
    /// characters, fail.
    /// </summary>
    [Theory]
    [InlineData("abcdef1", true)]
    [InlineData("1234567", true)]
    [InlineData("abcdefg", false)]
    [InlineData("abc12", false)]
    public void IsValidPassword_NeedsSevenCharactersAndADigit(string password, bool expected)
    {
        Assert.Equal(expected, password.IsValidPassword());
    }

    /// <summary>
    /// An address needs a local part, '@' and a domain that contains a dot; spaces, commas, colons
    /// and semicolons in the local part are rejected, and the empty string is false.
    /// </summary>
    [Theory]
    [InlineData("max@wache.de", true)]
    [InlineData("a@b.c", true)]
    [InlineData("a@b", false)]
    [InlineData("max.muster@de", false)]
    [InlineData("max muster@wache.de", false)]
    [InlineData("max,m@wache.de", false)]
    [InlineData("max:m@wache.de", false)]
    [InlineData("max;m@wache.de", false)]
    [InlineData("max.m@wache", false)]
    [InlineData("max.wache.de", false)]
    [InlineData("", false)]
    public void IsValidEMailAdress(string address, bool expected)
    {
        Assert.Equal(expected, address.IsValidEMailAdress());
    }

    [Fact]
    public void SplitInParts_LastPartHoldsRemainder()
    {
        // Seven characters in parts of three give two full parts and a last part holding the one
        // remaining character; ToList forces enumeration so that the error for size 0 surfaces
        // inside Assert.Throws.
        Assert.Equal(new[] { "abc", "def", "g" }, "abcdefg".SplitInParts(3));
        Assert.Empty("".SplitInParts(2));
        Assert.Throws<ArgumentException>(() => "abc".SplitInParts(0).ToList());
    }
}

public class DateTimeExtensionsTests
{
    /// <summary>
    /// Seconds before now map to German buckets in whole units: 90 s gives "1 Minute", 620 s gives
    /// "10 Minuten", 30 h gives "gestern", 45 days gives "1 Monat" and 400 days gives "vor einem
    /// Jahr".
    /// </summary>
    [Theory]
    [InlineData(30, "vor 30 Sekunden")]
    [InlineData(90, "vor 1 Minute")]
    [InlineData(10 * 60 + 20, "vor 10 Minuten")]
    [InlineData(60 * 60, "vor 1 Stunde")]
    [InlineData(5 * 3600 + 1200, "vor 5 Stunden")]
    [InlineData(30 * 3600, "gestern")]
    [InlineData(3 * 86400 + 3600, "vor 3 Tagen")]
    [InlineData(45 * 86400, "vor 1 Monat")]
    [InlineData(75 * 86400, "vor 2 Monaten")]
    [InlineData(400 * 86400, "vor einem Jahr")]
    [InlineData(800 * 86400, "vor 2 Jahren")]
    public void ToHumanReadable_PicksTheBucket(int secondsAgo, string expected)
    {
        Assert.Equal(expected, DateTime.Now.AddSeconds(-secondsAgo).ToHumanReadable());
    }

    /// <summary>
    /// Minutes round up to the next quarter hour and seconds are dropped; a minute already on a
    /// quarter stays (10:15:30 gives 10:15), and 23:59:59 on New Year's Eve rolls into the next
    /// year.
    /// </summary>
    [Theory]
    [InlineData("2024-03-05 10:16:45", "2024-03-05 10:30:00")]
    [InlineData("2024-03-05 10:15:30", "2024-03-05 10:15:00")]
    [InlineData("2024-03-05 10:50:00", "2024-03-05 11:00:00")]
    [InlineData("2024-12-31 23:59:59", "2025-01-01 00:00:00")]
    public void RoundUpQuarter(string input, string expected)
    {
        Assert.Equal(DateTime.Parse(expected, CultureInfo.InvariantCulture),
            DateTime.Parse(input, CultureInfo.InvariantCulture).RoundUpQuarter());
    }

    [Theory]
    [InlineData(4, 30, true)]
    [InlineData(12, 0, false)]
    [InlineData(22, 0, false)]
    [InlineData(23, 0, true)]
    public void IsNight_AtMidsummer(int hour, int minute, bool expected)
    {
        // At 51N 10E on 21 June the sun rises at about 05:05 and sets at about 21:38 (CEST).
        Assert.Equal(expected, new DateTime(2024, 6, 21, hour, minute, 0).IsNight());
    }

    [Fact]
    public void CalculateSun_LeavesTimesUnsetInPolarDay()
    {
        // At 80° north on the solstice the sun never sets, so both times keep their default value
        // instead of receiving a computed time.
        var sun = new CalculateSun(80, 10, 2024, 6, 21);
        Assert.Equal(default, sun.Sunrise);
        Assert.Equal(default, sun.Sunset);
    }

    [Fact]
    public void CalculateSun_FarWestOrEastGivesTimesOnAnotherDay()
    {
        // The 8 and 20 hour bases give German clock times (summer time in June), so New York's
        // sunset (about 02:30) falls on the next day and Tokyo's sunrise (about 21:25) on the day
        // before.
        Assert.Equal(new DateTime(2024, 6, 22), new CalculateSun(40.7, -74, 2024, 6, 21).Sunset.Date);
        Assert.Equal(new DateTime(2024, 6, 20), new CalculateSun(35.7, 139.7, 2024, 6, 21).Sunrise.Date);
    }
}

public class ListExtensionsTests
{
    /// <summary>
    /// Random whose Next ignores its bounds and returns a fixed value, which makes the picked slot
    /// predictable.
    /// </summary>
    private sealed class FixedRandom(int value) : Random
    {
        public override int Next(int minValue, int maxValue) => value;
    }

    [Fact]
    public void RandomElement()
    {
        Assert.Equal("c", new[] { "a", "b", "c" }.RandomElement(new FixedRandom(2)));
        // A one-element list yields its element even when the random value lies outside the range.
        Assert.Equal("x", new[] { "x" }.RandomElement(new FixedRandom(5)));
        // An empty list gives null; a null Random throws.
        Assert.Null(Array.Empty<string>().RandomElement(new Random()));
        Assert.Throws<ArgumentNullException>(() => new[] { 1 }.RandomElement(null!));
    }

    [Theory]
    [InlineData(0, "b")]
    [InlineData(3, "c")]
    public void RandomElementByWeight_GivesEachItemWeightManySlots(int slot, string expected)
    {
        // Weights 0, 3 and 1 give four slots: "a" has none, "b" takes slots 0 to 2 and "c" takes
        // slot 3, so slot 0 picks "b" and slot 3 picks "c".
        var items = new[] { ("a", 0), ("b", 3), ("c", 1) };
        Assert.Equal(expected, items.RandomElementByWeight(new FixedRandom(slot), x => x.Item2).Item1);
    }

    [Fact]
    public void RandomElementByWeight_EmptyAndNullRandom()
    {
        Assert.Null(Array.Empty<string>().RandomElementByWeight(new Random(), _ => 1));
        Assert.Throws<ArgumentNullException>(() => new[] { "a" }.RandomElementByWeight(null!, _ => 1));
    }
}

public class XmlSerializerTests
{
    public class Station
    {
        public string Name { get; set; } = "";
        public int Units { get; set; }
        public List<string> Callsigns { get; set; } = [];
    }

    [Fact]
    public void RoundTrip()
    {
        var xml = Xml.Serialize(new Station { Name = "Wache 1", Units = 3, Callsigns = ["RTW 1", "NEF 2"] });
        var back = Xml.Deserialize<Station>(xml)!;

        Assert.StartsWith("<?xml", xml);
        Assert.Equal("Wache 1", back.Name);
        Assert.Equal(3, back.Units);
        Assert.Equal(new[] { "RTW 1", "NEF 2" }, back.Callsigns);
    }

    [Fact]
    public void NullAndEmpty()
    {
        Assert.Throws<ArgumentNullException>(() => Xml.Serialize<Station>(null!));
        // Serializing null throws, while deserializing an empty string gives null instead of
        // throwing.
        Assert.Null(Xml.Deserialize<Station>(""));
    }
}

public class PListTests
{
    [Fact]
    public void Update_RefillsTheSameCollectionAndCopiesPaging()
    {
        var list = new PList<string>();
        list.Items.Add("alt");
        var items = list.Items;
        var page = new PList<string> { CurrentPage = 2, Pages = 5, ItemsPerPage = 20, TotalItems = 93 };
        page.Items.Add("a");
        page.Items.Add("b");

        list.Update(page);

        // Update keeps the existing Items collection object and replaces its contents, so holders
        // of list.Items see the new entries and "alt" is gone.
        Assert.Same(items, list.Items);
        Assert.Equal(new[] { "a", "b" }, list.Items);
        Assert.Equal((2, 5, 20, 93), (list.CurrentPage, list.Pages, list.ItemsPerPage, list.TotalItems));
    }

    [Fact]
    public void Update_NotifiesThePaging()
    {
        var list = new PList<string>();
        var changed = new List<string?>();
        ((System.ComponentModel.INotifyPropertyChanged)list).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        list.Update(new PList<string> { CurrentPage = 2, Pages = 5, ItemsPerPage = 20, TotalItems = 93 });

        // Exactly these four property names are raised, in this order.
        Assert.Equal(new[] { "CurrentPage", "Pages", "ItemsPerPage", "TotalItems" }, changed);
    }
}
