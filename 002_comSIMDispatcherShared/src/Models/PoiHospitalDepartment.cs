/*
 * Lists hospital departments. Each member carries a Display attribute whose ResourceType is
 * PoiHospitalDepartmentLocalization and whose Description is the member's own name, taken via
 * nameof. Code that reads the attribute therefore uses that name as a key into the localization
 * resource. Renaming a member also renames its key, so the resource needs a matching entry. The
 * integer values are implicit and run from 0 to 25 in declaration order.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Provides a list of available departments.
/// </summary>
public enum PoiHospitalDepartment
{
    /// <summary>
    /// Augenheilkunde is 0. Inserting a member above any other shifts every later value by one, so
    /// integers already stored or sent elsewhere would then map to a different department.
    /// </summary>
    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Augenheilkunde))]
    Augenheilkunde,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Brandbett))]
    Brandbett,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Unfallchirurgie))]
    Unfallchirurgie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(ChirurgischeIntensiv))]
    ChirurgischeIntensiv,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(CT))]
    CT,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Dermatologie))]
    Dermatologie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Druckkammer))]
    Druckkammer,

    /// <summary>
    /// nameof keeps the umlaut and ß, so the localization key must use the same characters
    /// (Gefäßchirurgie), not a transliterated form.
    /// </summary>
    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Gefäßchirurgie))]
    Gefäßchirurgie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Gynäkologie))]
    Gynäkologie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Herzkatheter))]
    Herzkatheter,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(HNO))]
    HNO,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(InnereIntensiv))]
    InnereIntensiv,

    /// <summary>
    /// Numbering follows declaration order, not the alphabet: ZNA is 12, between InnereIntensiv at
    /// 11 and Kardiologie at 13.
    /// </summary>
    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(ZNA))]
    ZNA,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Kardiologie))]
    Kardiologie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Kreißsaal))]
    Kreißsaal,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(MRT))]
    MRT,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(MKG))]
    MKG,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Neurochirurgie))]
    Neurochirurgie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Neurologie))]
    Neurologie,

    /// <summary>
    /// The key is the identifier exactly as spelled here, so the resource entry must also read
    /// Schockraun.
    /// </summary>
    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Schockraun))]
    Schockraun,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Nuklearmedizin))]
    Nuklearmedizin,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Onokologie))]
    Onokologie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Psychatrie))]
    Psychatrie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Pädiatrie))]
    Pädiatrie,

    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(StrokeUnit))]
    StrokeUnit,
     
    /// <summary>
    /// Urologie is the last value, 25. New departments appended after it leave every existing value
    /// unchanged.
    /// </summary>
    [Display(ResourceType = typeof(Localization.PoiHospitalDepartmentLocalization), Description = nameof(Urologie))]
    Urologie
}
