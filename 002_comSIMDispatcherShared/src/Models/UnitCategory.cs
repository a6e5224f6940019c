using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Defines the designated vehicle category.
/// </summary>
public enum UnitCategory
{

    /// <summary>
    /// DLK
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(DLK))]
    DLK,

    /// <summary>
    /// ELW1
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(ELW1))]
    ELW1,

    /// <summary>
    /// ELW2
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(ELW2))]
    ELW2,

    /// <summary>
    /// GWG
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(GWG))]
    GWG,

    /// <summary>
    /// GWL
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(GWL))]
    GWL,

    /// <summary>
    /// GWDEKON
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(GWDEKON))]
    GWDEKON,

    /// <summary>
    /// HLF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(HLF))]
    HLF,

    /// <summary>
    /// ITH
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(ITH))]
    ITH,

    /// <summary>
    /// ITW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(ITW))]
    ITW,

    /// <summary>
    /// KDOW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(KDOW))]
    KDOW,

    /// <summary>
    /// KLF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(KLF))]
    KLF,

    /// <summary>
    /// KRBM
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(KRBM))]
    KRBM,

    /// <summary>
    /// STBM
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(STBM))]
    STBM,

    /// <summary>
    /// GEBM
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(GEBM))]
    GEBM,

    /// <summary>
    /// KTW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(KTW))]
    KTW,

    /// <summary>
    /// LF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(LF))]
    LF,

    /// <summary>
    /// LNA
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(LNA))]
    LNA,

    /// <summary>
    /// MLF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(MLF))]
    MLF,

    /// <summary>
    /// MTW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(MTW))]
    MTW,

    /// <summary>
    /// MZF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(MZF))]
    MZF,

    /// <summary>
    /// NEF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(NEF))]
    NEF,

    /// <summary>
    /// ORGL
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(ORGL))]
    ORGL,

    /// <summary>
    /// PKW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(PKW))]
    PKW,

    /// <summary>
    /// RTH
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(RTH))]
    RTH,

    /// <summary>
    /// RTW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(RTW))]
    RTW,

    /// <summary>
    /// RW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(RW))]
    RW,

    /// <summary>
    /// SRTW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(SRTW))]
    SRTW,

    /// <summary>
    /// TLF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(TLF))]
    TLF,

    /// <summary>
    /// WLF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(WLF))]
    WLF,

    /// <summary>
    /// NAW
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(NAW))]
    NAW,

    /// <summary>
    /// KEF
    /// </summary>
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(KEF))]
    KEF,
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(Am))]
    Am,
    [Display(ResourceType = typeof(Localization.UnitCategoryLocalization), Description = nameof(Am2))]
    Am2
    
}
