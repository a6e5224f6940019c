/*
 * Lists point-of-interest categories as integer values from -1 to 58 and links each value from 0
 * upward to display text. Every member except NotSet carries a DisplayAttribute whose Description
 * is the member's own name, taken with nameof from PoiCategoryLocalization, and whose ResourceType
 * is that class. DisplayAttribute.GetDescription therefore returns that static property's value at
 * run time. The numbers are explicit and not contiguous: 31 to 33 are skipped and NotSet sits
 * below zero, so neither the position nor the count of members predicts a value.
 */
using System.ComponentModel.DataAnnotations;
using com.SIMDispatcher.Shared.Localization;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// The underlying type is int and there is no Flags attribute, so values stand alone. A bitwise
    /// combination such as Autobahn | Bauernhof (3 | 6 = 7) reads as Begräbnisstätte.
    /// </summary>
    public enum PoiCategory
    {
        /// <summary>
        /// NotSet is the only member without a DisplayAttribute. Looking up its attribute finds
        /// none, so there is no description to read, and code that shows category text has to
        /// handle NotSet separately.
        /// </summary>
        NotSet = -1,
        /// <summary>
        /// Abholpunkt is 0 and therefore default(PoiCategory), so a field that is never assigned
        /// reads as Abholpunkt, not NotSet; NotSet at -1 has to be assigned explicitly.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Abholpunkt), ResourceType = typeof(PoiCategoryLocalization))] Abholpunkt = 0,
        [Display(Description =nameof(PoiCategoryLocalization.Altenheim), ResourceType = typeof(PoiCategoryLocalization))] Altenheim = 1,
        /// <summary>
        /// As with every member, GetDescription needs a public static string property of this exact
        /// name on PoiCategoryLocalization, or it throws InvalidOperationException.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.AmbulantesZentrum), ResourceType = typeof(PoiCategoryLocalization))] AmbulantesZentrum = 2,
        [Display(Description = nameof(PoiCategoryLocalization.Autobahn), ResourceType = typeof(PoiCategoryLocalization))] Autobahn = 3,
        /// <summary>
        /// Identifiers containing ü, ä, ö and ß are valid C# names, and nameof yields them with
        /// those same characters. The matching PoiCategoryLocalization properties, and any lookup
        /// by name such as Enum.Parse, must use identical letters.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Bahnübergang), ResourceType = typeof(PoiCategoryLocalization))] Bahnübergang = 4,
        [Display(Description = nameof(PoiCategoryLocalization.Bankfiliale), ResourceType = typeof(PoiCategoryLocalization))] Bankfiliale = 5,
        [Display(Description = nameof(PoiCategoryLocalization.Bauernhof), ResourceType = typeof(PoiCategoryLocalization))] Bauernhof = 6,
        /// <summary>
        /// An attribute on its own line still applies to the member that follows, so this split is
        /// layout only.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Begräbnisstätte), ResourceType = typeof(PoiCategoryLocalization))]
        Begräbnisstätte = 7,
        [Display(Description = nameof(PoiCategoryLocalization.Blutbank), ResourceType = typeof(PoiCategoryLocalization))] 
        Blutbank = 8,
        [Display(Description = nameof(PoiCategoryLocalization.Dialysezentrum), ResourceType = typeof(PoiCategoryLocalization))] Dialysezentrum = 9,
        [Display(Description = nameof(PoiCategoryLocalization.DiskothekClubhaus), ResourceType = typeof(PoiCategoryLocalization))] DiskothekClubhaus = 10,
        [Display(Description = nameof(PoiCategoryLocalization.Einkaufszentrum), ResourceType = typeof(PoiCategoryLocalization))] Einkaufszentrum = 11,
        [Display(Description = nameof(PoiCategoryLocalization.Fernverkehrsbahnhof), ResourceType = typeof(PoiCategoryLocalization))] Fernverkehrsbahnhof = 12,
        [Display(Description = nameof(PoiCategoryLocalization.Feuerwache), ResourceType = typeof(PoiCategoryLocalization))] Feuerwache = 13,
        [Display(Description = nameof(PoiCategoryLocalization.Feuerwehrgerätehaus), ResourceType = typeof(PoiCategoryLocalization))] Feuerwehrgerätehaus = 14,
        [Display(Description = nameof(PoiCategoryLocalization.FlussschleusenFürSchiffe), ResourceType = typeof(PoiCategoryLocalization))] FlussschleusenFürSchiffe = 15,
        [Display(Description = nameof(PoiCategoryLocalization.Freibad), ResourceType = typeof(PoiCategoryLocalization))] Freibad = 16,
        [Display(Description = nameof(PoiCategoryLocalization.Freizeitpark), ResourceType = typeof(PoiCategoryLocalization))] Freizeitpark = 17,
        [Display(Description = nameof(PoiCategoryLocalization.Fußballplatz), ResourceType = typeof(PoiCategoryLocalization))] Fußballplatz = 18,
        [Display(Description = nameof(PoiCategoryLocalization.Gastgewerbebetrieb), ResourceType = typeof(PoiCategoryLocalization))] Gastgewerbebetrieb = 19,
        [Display(Description = nameof(PoiCategoryLocalization.GebetshausKirche), ResourceType = typeof(PoiCategoryLocalization))] GebetshausKirche = 20,
        [Display(Description = nameof(PoiCategoryLocalization.GroßerVerkehrsflughafen), ResourceType = typeof(PoiCategoryLocalization))] GroßerVerkehrsflughafen = 21,
        [Display(Description = nameof(PoiCategoryLocalization.GroßesEinkaufszentrum), ResourceType = typeof(PoiCategoryLocalization))] GroßesEinkaufszentrum = 22,
        [Display(Description = nameof(PoiCategoryLocalization.GroßesUnternehmenFirmaIndustrie), ResourceType = typeof(PoiCategoryLocalization))] GroßesUnternehmenFirmaIndustrie = 23,
        [Display(Description = nameof(PoiCategoryLocalization.HandwerksbetriebIndustrie), ResourceType = typeof(PoiCategoryLocalization))] HandwerksbetriebIndustrie = 24,
        [Display(Description = nameof(PoiCategoryLocalization.HochSeehafen), ResourceType = typeof(PoiCategoryLocalization))] HochSeehafen = 25,
        [Display(Description = nameof(PoiCategoryLocalization.Jugendherberge), ResourceType = typeof(PoiCategoryLocalization))] Jugendherberge = 26,
        [Display(Description = nameof(PoiCategoryLocalization.JVA), ResourceType = typeof(PoiCategoryLocalization))] JVA = 27,
        [Display(Description = nameof(PoiCategoryLocalization.Kindergarten), ResourceType = typeof(PoiCategoryLocalization))] Kindergarten = 28,
        [Display(Description = nameof(PoiCategoryLocalization.KleinerVerkehrsflughafen), ResourceType = typeof(PoiCategoryLocalization))] KleinerVerkehrsflughafen = 29,
        /// <summary>
        /// Krankenhaus is 30 and the next member is 34. The integers 31, 32 and 33 have no member,
        /// so casting one of them yields a PoiCategory that Enum.IsDefined rejects and that has no
        /// Display text.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Krankenhaus), ResourceType = typeof(PoiCategoryLocalization))] Krankenhaus = 30,
        /// <summary>
        /// From here the values run without gaps up to 58.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Luftrettungszentrum), ResourceType = typeof(PoiCategoryLocalization))] Luftrettungszentrum = 34,
        [Display(Description = nameof(PoiCategoryLocalization.OperTheaterFestspielhäuserMuseen), ResourceType = typeof(PoiCategoryLocalization))] OperTheaterFestspielhäuserMuseen = 35,
        [Display(Description = nameof(PoiCategoryLocalization.OrtsvereinHiOrg), ResourceType = typeof(PoiCategoryLocalization))] OrtsvereinHiOrg = 36,
        [Display(Description = nameof(PoiCategoryLocalization.ParkInnerörtlicheGrünanlage), ResourceType = typeof(PoiCategoryLocalization))] ParkInnerörtlicheGrünanlage = 37,
        [Display(Description = nameof(PoiCategoryLocalization.Polizeiwache), ResourceType = typeof(PoiCategoryLocalization))] Polizeiwache = 38,
        [Display(Description = nameof(PoiCategoryLocalization.Regionalverkehrsbahnhof), ResourceType = typeof(PoiCategoryLocalization))] Regionalverkehrsbahnhof = 39,
        [Display(Description = nameof(PoiCategoryLocalization.Rettungswache), ResourceType = typeof(PoiCategoryLocalization))] Rettungswache = 40,
        [Display(Description = nameof(PoiCategoryLocalization.SchlossBurganlage), ResourceType = typeof(PoiCategoryLocalization))] SchlossBurganlage = 41,
        [Display(Description = nameof(PoiCategoryLocalization.Schule), ResourceType = typeof(PoiCategoryLocalization))] Schule = 42,
        [Display(Description = nameof(PoiCategoryLocalization.Schwimmbad), ResourceType = typeof(PoiCategoryLocalization))] Schwimmbad = 43,
        [Display(Description = nameof(PoiCategoryLocalization.See), ResourceType = typeof(PoiCategoryLocalization))] See = 44,
        [Display(Description = nameof(PoiCategoryLocalization.SportarenaStadion), ResourceType = typeof(PoiCategoryLocalization))] SportarenaStadion = 45,
        [Display(Description = nameof(PoiCategoryLocalization.Strand), ResourceType = typeof(PoiCategoryLocalization))] Strand = 46,
        [Display(Description = nameof(PoiCategoryLocalization.StraßenbrückeÜberFluss), ResourceType = typeof(PoiCategoryLocalization))] StraßenbrückeÜberFluss = 47,
        /// <summary>
        /// Strassentunnel is spelled with ss while StraßenbrückeÜberFluss uses ß, so matching by
        /// name must follow each spelling exactly.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.Strassentunnel), ResourceType = typeof(PoiCategoryLocalization))] Strassentunnel = 48,
        [Display(Description = nameof(PoiCategoryLocalization.Tankstelle), ResourceType = typeof(PoiCategoryLocalization))] Tankstelle = 49,
        [Display(Description = nameof(PoiCategoryLocalization.ZeltplatzCampingplatz), ResourceType = typeof(PoiCategoryLocalization))] ZeltplatzCampingplatz = 50,
        [Display(Description = nameof(PoiCategoryLocalization.Brücke), ResourceType = typeof(PoiCategoryLocalization))] Brücke = 51,
        [Display(Description = nameof(PoiCategoryLocalization.Wald), ResourceType = typeof(PoiCategoryLocalization))] Wald = 52,
        [Display(Description = nameof(PoiCategoryLocalization.Reiterhof), ResourceType = typeof(PoiCategoryLocalization))] Reiterhof = 53,
        [Display(Description = nameof(PoiCategoryLocalization.Arztpraxis), ResourceType = typeof(PoiCategoryLocalization))] Arztpraxis = 54,
        [Display(Description = nameof(PoiCategoryLocalization.Außerorts), ResourceType = typeof(PoiCategoryLocalization))] Außerorts = 55,
        [Display(Description = nameof(PoiCategoryLocalization.Rehaklinik), ResourceType = typeof(PoiCategoryLocalization))] Rehaklinik = 56,
        /// <summary>
        /// The names from here on are English, while the earlier ones are German. nameof still
        /// requires a localization property spelled the same as each member.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.RoadServices), ResourceType = typeof(PoiCategoryLocalization))] RoadServices = 57,
        /// <summary>
        /// EnergyServices is the highest value, 58, so a new member takes 59. Reusing 31 to 33
        /// instead would give new meaning to any of those integers already held as a PoiCategory.
        /// </summary>
        [Display(Description = nameof(PoiCategoryLocalization.EnergyServices), ResourceType = typeof(PoiCategoryLocalization))] EnergyServices = 58,
    }
}
