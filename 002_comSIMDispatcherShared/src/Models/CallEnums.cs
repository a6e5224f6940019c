/*
 * Defines integer-backed enums for calls, commandcenters and countries, each member with an
 * explicit value. CommandcenterCategory and CommandcenterOption carry Display attributes whose
 * descriptions act as resource keys into localization classes, so their display text comes from
 * resources rather than from the member names. Where a None or NotSet member exists it sits at 0,
 * the value of an enum field before assignment; CallState and CommandcenterOption have no member
 * at 0.
 */
namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// The five actions other than None take the values 1 to 5 in sequence.
    /// </summary>
    public enum CallDialogAction
    {
        None = 0,
        EndCall = 1,
        NoDoctorAvailable = 2,
        PoliceRequest = 3,
        RoadServiceRequest = 4,
        EnergyServiceProviderRequest = 5
    }

    /// <summary>
    /// Values 0 to 8 are contiguous. A cast from an int outside that range still compiles and
    /// yields an unnamed value, for which Enum.IsDefined returns false.
    /// </summary>
    public enum CallParticipantCategory
    {
        NotSet = 0,
        Doctor = 1,
        Professionals = 2,
        Patient = 3,
        WifeHusband = 4,
        DaughterSon = 5,
        GranddaughterGrandchildren = 6,
        MotherFather = 7,
        Third = 8
    }

    /// <summary>
    /// Numbering starts at 1, so default(CallState), which is 0, matches no named member. A state
    /// that was never set therefore reads as 0, not as Ring, and Enum.IsDefined returns false for
    /// it.
    /// </summary>
    public enum CallState
    {
        /// <summary>
        /// Call is ringing.
        /// </summary>
        Ring = 1,
        /// <summary>
        /// Call is active. 
        /// </summary>
        Accept = 2,
        /// <summary>
        /// Call is paused. 
        /// </summary>
        Hold = 3,
        /// <summary>
        /// Call is forwarded. 
        /// </summary>
        Forward = 4,
        /// <summary>
        /// Call has ended. 
        /// </summary>
        Gone = 5,
        /// <summary>
        /// Call can not be connected. 
        /// </summary>
        NotFound = 6,
        /// <summary>
        /// Call can not be connected because the line is busy.
        /// </summary>
        Busy = 7
    }

    /// <summary>
    /// Values run contiguously from 0 to 20, so 0, the enum default, is
    /// ÄrztlicherBereitschaftsdienst rather than an unset marker.
    /// </summary>
    public enum CommandcenterCategory
    {
        /// <summary>
        /// With ResourceType set, DisplayAttribute.GetDescription treats Description as the name of
        /// a public static property on CommandcenterCategoryLocalization and returns that
        /// property's value. Each Description here must therefore match a property there exactly,
        /// including characters such as Ä and ü, and a missing property makes the lookup throw.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Description = "ÄrztlicherBereitschaftsdienst", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        ÄrztlicherBereitschaftsdienst = 0,
        [System.ComponentModel.DataAnnotations.Display(Description = "Einsatzleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Einsatzleitstelle = 1,
        [System.ComponentModel.DataAnnotations.Display(Description = "Feuerwehreinsatzzentrale", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Feuerwehreinsatzzentrale = 2,
        [System.ComponentModel.DataAnnotations.Display(Description = "IntegrierteLeitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        IntegrierteLeitstelle = 3,
        [System.ComponentModel.DataAnnotations.Display(Description = "IntegrierteRegionalleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        IntegrierteRegionalleitstelle = 4,
        [System.ComponentModel.DataAnnotations.Display(Description = "KantonaleNotrufzentrale", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KantonaleNotrufzentrale = 5,
        [System.ComponentModel.DataAnnotations.Display(Description = "KommunaleRegionalleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KommunaleRegionalleitstelle = 6,
        [System.ComponentModel.DataAnnotations.Display(Description = "KoordinationszentralefürIntensivtransporthubschrauber", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KoordinationszentralefürIntensivtransporthubschrauber = 7,
        [System.ComponentModel.DataAnnotations.Display(Description = "Koordinierungsstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Koordinierungsstelle = 8,
        [System.ComponentModel.DataAnnotations.Display(Description = "KoordinierungsstellefürspezielleSekundärtransporte", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KoordinierungsstellefürspezielleSekundärtransporte = 9,
        [System.ComponentModel.DataAnnotations.Display(Description = "Kreisleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Kreisleitstelle = 10,
        [System.ComponentModel.DataAnnotations.Display(Description = "Leitfunkstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Leitfunkstelle = 11,
        [System.ComponentModel.DataAnnotations.Display(Description = "Leitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Leitstelle = 12,
        [System.ComponentModel.DataAnnotations.Display(Description = "RettungsUndFeuerwehrleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        RettungsUndFeuerwehrleitstelle = 13,
        [System.ComponentModel.DataAnnotations.Display(Description = "Rettungsleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        Rettungsleitstelle = 14,
        [System.ComponentModel.DataAnnotations.Display(Description = "ZentralefürKrankenbeförderungundNotfallservice", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        ZentralefürKrankenbeförderungundNotfallservice = 15,
        [System.ComponentModel.DataAnnotations.Display(Description = "ZentraleKoordinierungsstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        ZentraleKoordinierungsstelle = 16,
        [System.ComponentModel.DataAnnotations.Display(Description = "ZentraleLeitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        ZentraleLeitstelle = 17,
        [System.ComponentModel.DataAnnotations.Display(Description = "KooperativeLeitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KooperativeLeitstelle = 18,
        [System.ComponentModel.DataAnnotations.Display(Description = "RescueCoordinationCentre", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        RescueCoordinationCentre = 19,
        [System.ComponentModel.DataAnnotations.Display(Description = "KooperativeRegionalleitstelle", ResourceType = typeof(Localization.CommandcenterCategoryLocalization))]
        KooperativeRegionalleitstelle = 20
    }

    /// <summary>
    /// Values ascend from Information 0 through Warning 1 to Error 2, so a comparison such as level
    /// &gt;= CommandcenterErrorLevel.Warning matches both Warning and Error.
    /// </summary>
    public enum CommandcenterErrorLevel
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }

    /// <summary>
    /// Values are plain ordinals from 1 to 13, with no member at 0 or at 7, and there is no Flags
    /// attribute. Because 1 | 2 gives 3, which is DoctorUsesSireneWithStatus7, options cannot be
    /// combined bitwise into one value.
    /// </summary>
    public enum CommandcenterOption
    {
        /// <summary>
        /// Each Description string must name a static property of CommandcenterOptionLocalization.
        /// The strings repeat the member names, so renaming a member and editing its string
        /// together also needs a matching resource entry.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Description = "Status6IsSetByCommandcenter", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        Status6IsSetByCommandcenter = 1,
        [System.ComponentModel.DataAnnotations.Display(Description = "UnitsUseOnlyStatus5ForSpeakRequest", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        UnitsUseOnlyStatus5ForSpeakRequest = 2,
        [System.ComponentModel.DataAnnotations.Display(Description = "DoctorUsesSireneWithStatus7", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        DoctorUsesSireneWithStatus7 = 3,
        [System.ComponentModel.DataAnnotations.Display(Description = "UnitsWillBeSuggestedInStatus8", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        UnitsWillBeSuggestedInStatus8 = 4,
        [System.ComponentModel.DataAnnotations.Display(Description = "UnitsTellPatientDestinationVerbal", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        UnitsTellPatientDestinationVerbal = 5,
        [System.ComponentModel.DataAnnotations.Display(Description = "AlwaysUseVerbalCallSign", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        AlwaysUseVerbalCallSign = 6,
        [System.ComponentModel.DataAnnotations.Display(Description = "IncludeKeywordEquipmenEvenIfDispatchOrderFound", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        IncludeKeywordEquipmenEvenIfDispatchOrderFound = 8,
        [System.ComponentModel.DataAnnotations.Display(Description = "StartSessionWithAmbulanceRegular", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        StartSessionWithAmbulanceRegular = 9,
        [System.ComponentModel.DataAnnotations.Display(Description = "IsCreateOperationOnCallAcceptDisabled", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        IsCreateOperationOnCallAcceptDisabled = 10,
        [System.ComponentModel.DataAnnotations.Display(Description = "OperationLocationFromCallKnownPoi", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        OperationLocationFromCallKnownPoi = 11,
        [System.ComponentModel.DataAnnotations.Display(Description = "OperationLocationFromCallUnknownPoi", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        OperationLocationFromCallUnknownPoi = 12,
        [System.ComponentModel.DataAnnotations.Display(Description = "OperationLocationFromCallAddress", ResourceType = typeof(Localization.CommandcenterOptionLocalization))]
        OperationLocationFromCallAddress = 13,
    }

    /// <summary>
    /// NotSet is 0, the value a Country field holds before assignment, and the seven named
    /// countries take 1 to 7.
    /// </summary>
    public enum Country
    {
        NotSet = 0,
        Germany = 1,
        Austria = 2,
        Switzerland = 3,
        Netherlands = 4,
        UnitedKingdom = 5,
        UnitedStatesOfAmerica = 6,
        France = 7
    }
}
