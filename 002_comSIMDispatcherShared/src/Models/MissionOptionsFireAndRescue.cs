using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Configuration for one fire and rescue mission type. Every property raises a change
    /// notification only when the new value differs from the current one, so bound editors and
    /// listeners see each real edit once.
    /// </summary>
    public class MissionOptionsFireAndRescue : ReactiveObject
    {
        /// <summary>
        /// Non-nullable fields start as null or zero; collections are not created here, so a
        /// freshly constructed instance has null lists until a caller assigns them.
        /// </summary>
        private string _name;
        private int _frequencyPercent;
        private bool _isFireAlertSystem;
        private int _callerMin;
        private int _callerMax;
        private int _durationMin;
        private int _durationMax;
        /// <summary>
        /// Null means the hour bound is not set, which differs from zero, a valid hour value.
        /// </summary>
        private int? _hourStart;
        private int? _hourEnd;
        private int _operationAtAdressPercent;
        private int _operationAtPoiPercent;
        private int _operationAtHomePercent;
        private ObservableCollection<PoiCategory> _operationLocationPois;
        private ObservableCollection<MissionFireAndRescueCallDialog?> _callDialogs;
        private ObservableCollection<StringWrapper> _callerTextsEventPrimary;
        private ObservableCollection<StringWrapper> _callerTextsEventSecondary;
        private bool _firstCallIsPrimaryCaller;
        private int _noPrimaryCallPercent;
        private ObservableCollection<StringWrapper> _situationReportsStart;
        private ObservableCollection<StringWrapper> _situationReportsEnd;
        private ObservableCollection<MissionFireAndRescuePhase> _phases;
        private ObservableCollection<UnitEquipment> _requiredEquipmentsStart;
        private int _numberPatientExMin;
        private int _numberPatientExMax;
        private int _numberPatientPolyMin;
        private int _numberPatientPolyMax;
        private int _numberPatientBadlyMin;
        private int _numberPatientBadlyMax;
        private int _numberPatientSlightlyMin;
        private int _numberPatientSlightlyMax;
        private ObservableCollection<MissionPatientHospitalDepartment>
            _patientHospitalDepartmentsPoly;
        private ObservableCollection<MissionPatientHospitalDepartment>
            _patientHospitalDepartmentsBadly;
        private ObservableCollection<MissionPatientHospitalDepartment>
            _patientHospitalDepartmentsSlightly;
        private bool _requiresAmbulancePrecaution;
        private int? _adventCalendarDay;

        /// <summary>
        ///     Name of the mission type
        /// </summary>
        [Reactive]
        public string Name
        {
            // The getter and setter pair is written out in full, so the backing field stays the
            // single source of the value that RaiseAndSetIfChanged compares against.
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        /// <summary>
        ///     Frequency of the mission type in percent
        /// </summary>
        [Reactive]
        public int FrequencyPercent
        {
            get => _frequencyPercent;
            set => this.RaiseAndSetIfChanged(ref _frequencyPercent, value);
        }

        /// <summary>
        /// Display attributes hold resource keys, not text; ResourceType points at Loc so the group
        /// and label are looked up at runtime, and renaming a key without the matching resource
        /// entry breaks the label.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_ISFIREALERTSYSTEM",
            ResourceType = typeof(Loc))]
        [Reactive]
        public bool IsFireAlertSystem
        {
            get => _isFireAlertSystem;
            set => this.RaiseAndSetIfChanged(ref _isFireAlertSystem, value);
        }

        /// <summary>
        /// CallerMin and CallerMax form a range; nothing here keeps CallerMin at or below
        /// CallerMax, so any consumer drawing from the range must handle a reversed or equal pair.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_CALLER",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_CALLERMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int CallerMin
        {
            get => _callerMin;
            set => this.RaiseAndSetIfChanged(ref _callerMin, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_CALLER",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_CALLERMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int CallerMax
        {
            get => _callerMax;
            set => this.RaiseAndSetIfChanged(ref _callerMax, value);
        }

        /// <summary>
        /// DurationMin and DurationMax form a range with no ordering enforced by this class.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_DURATIONMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int DurationMin
        {
            get => _durationMin;
            set => this.RaiseAndSetIfChanged(ref _durationMin, value);
        }

        /// <summary>
        ///     Maximum duration of the mission.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_DURATIONMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int DurationMax
        {
            get => _durationMax;
            set => this.RaiseAndSetIfChanged(ref _durationMax, value);
        }

        /// <summary>
        ///     The first hour at which the mission is drawn.
        ///     Allows to limit a mission type to a daily period e.g. "nighttime".
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_HOURSTART",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int? HourStart
        {
            // Both hour bounds are optional and not range checked here; a start later than the
            // end, such as 22 to 6, is accepted as stored.
            get => _hourStart;
            set => this.RaiseAndSetIfChanged(ref _hourStart, value);
        }

        /// <summary>
        ///     The last hour in which the mission occurs.
        ///     Allows a mission type to be limited to a daily time period, e.g., "daytime."
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_HOUREND",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int? HourEnd
        {
            get => _hourEnd;
            set => this.RaiseAndSetIfChanged(ref _hourEnd, value);
        }

        /// <summary>
        ///     Proportion of the event occurring at the address (e.g. house fire).
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_LOCATION",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_OPERATIONATADDRESSPERCENT",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int OperationAtAdressPercent
        {
            // The three location shares are separate integers and nothing here makes them sum to
            // 100; for example 50, 30 and 20 cover all cases, but 50, 30 and 30 is also accepted.
            get => _operationAtAdressPercent;
            set => this.RaiseAndSetIfChanged(ref _operationAtAdressPercent, value);
        }

        /// <summary>
        ///     The proportion of the event occurring at a POI (e.g. an apartment fire in a specific house).
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_LOCATION",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_OPERATIONATPOIPERCENT",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int OperationAtPoiPercent
        {
            get => _operationAtPoiPercent;
            set => this.RaiseAndSetIfChanged(ref _operationAtPoiPercent, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_LOCATION",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_OPERATIONATHOMEPERCENT",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int OperationAtHomePercent
        {
            get => _operationAtHomePercent;
            set => this.RaiseAndSetIfChanged(ref _operationAtHomePercent, value);
        }

        /// <summary>
        ///     If "OperationAtPoiPercent" is specified, the allowed POI categories are listed here.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_LOCATION",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_OPERATIONLOCATIONPOIS",
            ResourceType = typeof(Loc))]
        [Reactive]
        public ObservableCollection<PoiCategory> OperationLocationPois
        {
            // Only meaningful together with OperationAtPoiPercent; an empty or null list leaves no
            // category to choose a POI from.
            get => _operationLocationPois;
            set => this.RaiseAndSetIfChanged(ref _operationLocationPois, value);
        }

        /// <summary>
        /// Elements are declared nullable, so code iterating the dialogs must skip null entries.
        /// </summary>
        [Reactive]
        public ObservableCollection<MissionFireAndRescueCallDialog?> CallDialogs
        {
            get => _callDialogs;
            // Replacing the whole collection raises a change for CallDialogs, while adding or
            // removing items only raises the collection's own change events.
            set => this.RaiseAndSetIfChanged(ref _callDialogs, value);
        }

        /// <summary>
        ///     A list of dialogues that the 'primary' emergency caller can say.
        ///     If the 'first' caller is not the 'primary' caller (e.g. a bystander), these will not be used.
        /// </summary>
        [Reactive]
        public ObservableCollection<StringWrapper> CallerTextsEventPrimary
        {
            get => _callerTextsEventPrimary;
            set => this.RaiseAndSetIfChanged(ref _callerTextsEventPrimary, value);
        }

        [Reactive]
        public ObservableCollection<StringWrapper> CallerTextsEventSecondary
        {
            get => _callerTextsEventSecondary;
            set => this.RaiseAndSetIfChanged(ref _callerTextsEventSecondary, value);
        }

        /// <summary>
        ///     If set to 'TRUE', the 'first' emergency caller can always be the primary caller.
        ///     If set to 'FALSE', the first caller may not always be the primary caller.
        ///     In any case, someone will say an emergency caller dialogue ("any caller") if present.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_CALLER",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_FIRSTCALLISPRIMARYCALLER",
            ResourceType = typeof(Loc))]
        [Reactive]
        public bool FirstCallIsPrimaryCaller
        {
            // Works together with NoPrimaryCallPercent, which only matters when this flag does not
            // force the first caller to be primary.
            get => _firstCallIsPrimaryCaller;
            set => this.RaiseAndSetIfChanged(ref _firstCallIsPrimaryCaller, value);
        }

        /// <summary>
        ///     If the first caller is not the primary caller, specifies how often (in %) no primary caller appears.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_CALLER",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NOPRIMARYCALLPERCENT",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NoPrimaryCallPercent
        {
            // A share in percent; no bounds are enforced, so values outside 0 to 100 are stored
            // unchanged.
            get => _noPrimaryCallPercent;
            set => this.RaiseAndSetIfChanged(ref _noPrimaryCallPercent, value);
        }

        /// <summary>
        ///     List of possible initial situation reports from the report taker.
        /// </summary>
        [Reactive]
        public ObservableCollection<StringWrapper> SituationReportsStart
        {
            get => _situationReportsStart;
            set => this.RaiseAndSetIfChanged(ref _situationReportsStart, value);
        }

        /// <summary>
        /// List of possible end situation reports from the report taker.
        /// </summary>
        [Reactive]
        public ObservableCollection<StringWrapper> SituationReportsEnd
        {
            get => _situationReportsEnd;
            set => this.RaiseAndSetIfChanged(ref _situationReportsEnd, value);
        }

        [Reactive]
        public ObservableCollection<MissionFireAndRescuePhase> Phases
        {
            // Phases are kept in collection order, so the order of entries is the order they are
            // stored and bound.
            get => _phases;
            set => this.RaiseAndSetIfChanged(ref _phases, value);
        }

        /// <summary>
        ///     The vehicle must already be supplied with specific equipment before the mission starts.
        /// </summary>
        [Reactive]
        public ObservableCollection<UnitEquipment> RequiredEquipmentsStart
        {
            get => _requiredEquipmentsStart;
            set => this.RaiseAndSetIfChanged(ref _requiredEquipmentsStart, value);
        }

        /// <summary>
        ///     Number of possible serious ('extremely') injured persons.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTEXMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientExMin
        {
            // Each patient category has its own min and max pair; like the other ranges, min above
            // max is not rejected here.
            get => _numberPatientExMin;
            set => this.RaiseAndSetIfChanged(ref _numberPatientExMin, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTEXMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientExMax
        {
            get => _numberPatientExMax;
            set => this.RaiseAndSetIfChanged(ref _numberPatientExMax, value);
        }

        /// <summary>
        ///     Number of possible seriously polytraumatized people.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTPOLYMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientPolyMin
        {
            get => _numberPatientPolyMin;
            set => this.RaiseAndSetIfChanged(ref _numberPatientPolyMin, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTPOLYMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientPolyMax
        {
            get => _numberPatientPolyMax;
            set => this.RaiseAndSetIfChanged(ref _numberPatientPolyMax, value);
        }

        /// <summary>
        ///     Number of severely injured persons.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTBADLYMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientBadlyMin
        {
            get => _numberPatientBadlyMin;
            set => this.RaiseAndSetIfChanged(ref _numberPatientBadlyMin, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTBADLYMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientBadlyMax
        {
            get => _numberPatientBadlyMax;
            set => this.RaiseAndSetIfChanged(ref _numberPatientBadlyMax, value);
        }

        /// <summary>
        ///     Number of light injured persons.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTSLIGHTLYMIN",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientSlightlyMin
        {
            get => _numberPatientSlightlyMin;
            set => this.RaiseAndSetIfChanged(ref _numberPatientSlightlyMin, value);
        }

        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_PATIENTS",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_NUMERPATIENTSLIGHTLYMAX",
            ResourceType = typeof(Loc))]
        [Reactive]
        public int NumberPatientSlightlyMax
        {
            get => _numberPatientSlightlyMax;
            set => this.RaiseAndSetIfChanged(ref _numberPatientSlightlyMax, value);
        }

        /// <summary>
        ///     List of <see cref="PoiHospitalDepartment" /> that are suitable for very sick patients and in what percentage they occur.
        /// </summary>
        [Reactive]
        public ObservableCollection<MissionPatientHospitalDepartment>
            PatientHospitalDepartmentsPoly
        {
            // Each entry carries its own RequiredPercent; the shares in one list are not checked
            // to sum to 100.
            get => _patientHospitalDepartmentsPoly;
            set => this.RaiseAndSetIfChanged(ref _patientHospitalDepartmentsPoly, value);
        }

        /// <summary>
        ///     List of <see cref="PoiHospitalDepartment" /> that are suitable for badly sick patients and in what percentage they occur.
        /// </summary>
        [Reactive]
        public ObservableCollection<MissionPatientHospitalDepartment>
            PatientHospitalDepartmentsBadly
        {
            get => _patientHospitalDepartmentsBadly;
            set => this.RaiseAndSetIfChanged(ref _patientHospitalDepartmentsBadly, value);
        }

        /// <summary>
        ///     List of <see cref="PoiHospitalDepartment" /> that are suitable for light patients and in what percentage they occur.
        /// </summary>
        [Reactive]
        public ObservableCollection<MissionPatientHospitalDepartment>
            PatientHospitalDepartmentsSlightly
        {
            get => _patientHospitalDepartmentsSlightly;
            set => this.RaiseAndSetIfChanged(ref _patientHospitalDepartmentsSlightly, value);
        }

        /// <summary>
        ///     Specifies whether this mission type requires an ambulance to take safety precautions after the mission has ended.
        ///     This would be the case in highly infectious illnesses such as Lassa Fever.
        /// </summary>
        [Display(GroupName = "G_MISSIONOPTIONSFIREANDRESCUE_GENERAL",
            Name = "G_MISSIONOPTIONSFIREANDRESCUE_REQUIRESAMBULANCEPRECAUTION",
            ResourceType = typeof(Loc))]
        [Reactive]
        public bool RequiresAmbulancePrecaution
        {
            get => _requiresAmbulancePrecaution;
            set => this.RaiseAndSetIfChanged(ref _requiresAmbulancePrecaution, value);
        }

        /// <summary>
        /// Optional; null means no day is set for this mission type.
        /// </summary>
        [Reactive]
        public int? AdventCalendarDay
        {
            get => _adventCalendarDay;
            set => this.RaiseAndSetIfChanged(ref _adventCalendarDay, value);
        }

        public override string ToString()
        {
            // Falls back to an empty string so a null name never yields a null display text.
            return Name ?? "";
        }
    }
}
