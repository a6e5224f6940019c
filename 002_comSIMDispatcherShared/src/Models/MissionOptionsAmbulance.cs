/*
 * Holds one editable set of ambulance mission options as a ReactiveUI object, so that property
 * changes raise PropertyChanged for anything bound to it. The Fody weaver turns every [Reactive]
 * auto-property into a backing field and a setter that notifies only when the new value differs
 * from the old one. Display attributes give most scalar properties a localized label and a group
 * key looked up on Loc, while the name, the frequency and the collection properties carry none.
 * The class only holds data, and its one method, ToString, supplies the object's text from Name.
 */
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Deriving from ReactiveObject supplies the change-notification plumbing that the woven
    /// [Reactive] setters call into.
    /// </summary>
    public class MissionOptionsAmbulance : ReactiveUI.ReactiveObject
    {
        /// <summary>
        /// Name has no Display attribute, so it gets no localized label or group; it is also the
        /// text that ToString returns.
        /// </summary>
        [Reactive]
        public string Name { get; set; }

        /// <summary>
        /// Plain int with no default and no range check; any value, negative or above 100, is
        /// stored as given.
        /// </summary>
        [Reactive]
        public int FrequencyPercent { get; set; }

        /// <summary>
        /// The two gender flags are independent bools that both default to false; nothing in this
        /// class stops both from being true at once.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTONLYMALE", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENT", ResourceType = typeof(Loc))]
        public bool PatientOnlyMale { get; set; } = false;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTONLYFEMALE", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENT", ResourceType = typeof(Loc))]
        public bool PatientOnlyFemale { get; set; } = false;

        /// <summary>
        /// Max is declared before min, but both default to 0, and no check here keeps PatientAgeMin
        /// at or below PatientAgeMax.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTAGEMAX", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENT", ResourceType = typeof(Loc))]
        public int PatientAgeMax { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTAGEMIN", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENT", ResourceType = typeof(Loc))]
        public int PatientAgeMin { get; set; } = 0;

        /// <summary>
        /// GroupName decides which section a property falls in: this one shares
        /// G_MISSIONOPTIONSAMBULANCE_CALLER with RequestByPolicePercent and the two CallerIs flags,
        /// even though they are declared far apart.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTCALLINGBYITSELFPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_CALLER", ResourceType = typeof(Loc))]
        public int PatientCallingByItselfPercent { get; set; } = 0;

        /// <summary>
        /// The three doctor percentages are separate ints that default to 0; they are not tied to
        /// each other or required to add up to any total.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_DOCTOREQUIREDPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_DOCTOR", ResourceType = typeof(Loc))]
        public int DoctorRequiredPercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_DOCTORACCOMPANYPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_DOCTOR", ResourceType = typeof(Loc))]
        public int DoctorAccompanyPercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_DOCTORAVAILABLEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_DOCTOR", ResourceType = typeof(Loc))]
        public int DoctorAvailablePercent { get; set; } = 0;

        /// <summary>
        /// The Name key ends in TRANSPORTWITHHELICOPTER while the property name ends in Percent;
        /// labels come from the key string, not from the property name.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_TRANSPORTWITHHELICOPTER", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public int TransportWithHelicopterPercent { get; set; } = 0;

        /// <summary>
        /// DisplayAttribute resolves Name and GroupName as static properties of the ResourceType,
        /// so each key must match a property on Loc exactly as spelled.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_TODESTINATIONWITHSERIENEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public int ToDestinationWithSirenePercent { get; set; } = 0;

        /// <summary>
        /// The three location percentages share the OPERATIONLOCATIONTIME group with HourStart and
        /// HourEnd; they are independent ints, so 50, 30 and 40 can all be stored together.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_OPERATIONATADDRESSPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_OPERATIONLOCATIONTIME", ResourceType = typeof(Loc))]
        public int OperationAtAdressPercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_OPERATIONATPOIPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_OPERATIONLOCATIONTIME", ResourceType = typeof(Loc))]
        public int OperationAtPoiPercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_OPERATIONATHOMEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_OPERATIONLOCATIONTIME", ResourceType = typeof(Loc))]
        public int OperationAtHomePercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_REQUESTBYPOLICEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_CALLER", ResourceType = typeof(Loc))]
        public int RequestByPolicePercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_AMBULATORYPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public int AmbulatoryPercent { get; set; } = 0;

        /// <summary>
        /// This one and HeavyPatientPercent make up the FIREANDRESCUE group.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTBEHINDDOORPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_FIREANDRESCUE", ResourceType = typeof(Loc))]
        public int PatientBehindDoorPercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_HEAVYPATIENTPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_FIREANDRESCUE", ResourceType = typeof(Loc))]
        public int HeavyPatientPercent { get; set; } = 0;

        /// <summary>
        /// Min and max health both default to 0 and are stored without any ordering or range check.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTHPERCENTMIN", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTH", ResourceType = typeof(Loc))]
        public int PatientHealthPercentMin { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTHELTHPERCENTMAX", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTH", ResourceType = typeof(Loc))]
        public int PatientHealthPercentMax { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTHGETSWORSE", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTH", ResourceType = typeof(Loc))]
        public bool PatientHealthGetsWorse { get; set; } = false;

        /// <summary>
        /// PatientCouldRequireCpr and CprSuccessRatePercent are set separately, and the rate keeps
        /// its value whatever the flag holds.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTCOULDREQUIRECPR", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTH", ResourceType = typeof(Loc))]
        public bool PatientCouldRequireCpr { get; set; } = false;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_CPRSUCCESSRATEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_PATIENTHEALTH", ResourceType = typeof(Loc))]
        public int CprSuccessRatePercent { get; set; } = 0;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_PATIENTREFUSESTRANSPORTPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public int PatientRefusesTransportPercent { get; set; } = 0;

        /// <summary>
        /// NoTransportHelicopter and TransportOnlyHelicopter are independent flags that default to
        /// false, next to the separate TransportWithHelicopterPercent.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_NOTRANSPORTHELICOPTER", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public bool NoTransportHelicopter { get; set; } = false;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_TRANSPORTONLYHELICOPTER", GroupName = "G_MISSIONOPTIONSAMBULANCE_TRANSPORT", ResourceType = typeof(Loc))]
        public bool TransportOnlyHelicopter { get; set; } = false;

        /// <summary>
        /// Nullable, so an unset hour (null, the default) is kept apart from an hour of 0; HourEnd
        /// works the same way.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_HOURSTART", GroupName = "G_MISSIONOPTIONSAMBULANCE_OPERATIONLOCATIONTIME", ResourceType = typeof(Loc))]
        public int? HourStart { get; set; } = null;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_HOUREND", GroupName = "G_MISSIONOPTIONSAMBULANCE_OPERATIONLOCATIONTIME", ResourceType = typeof(Loc))]
        public int? HourEnd { get; set; } = null;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_CALLERISTHIRDPERSON", GroupName = "G_MISSIONOPTIONSAMBULANCE_CALLER", ResourceType = typeof(Loc))]
        public bool CallerIsThirdPerson { get; set; } = false;

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_CALLERISHUSBANDORBOYFRIEND", GroupName = "G_MISSIONOPTIONSAMBULANCE_CALLER", ResourceType = typeof(Loc))]
        public bool CallerIsHusbandBoyfriend { get; set; } = false;

        /// <summary>
        /// Explicitly null, like every collection here; nothing in this class creates them, so
        /// readers must check for null before enumerating or adding.
        /// </summary>
        [Reactive]
        public ObservableCollection<PoiCategory> OperationLocationPois { get; set; } = null;

        [Reactive]
        public ObservableCollection<MissionPatientHospitalDepartment> PatientHospitalDepartments { get; set; } = null;

        /// <summary>
        /// [Reactive] on a collection property notifies only when a new collection is assigned;
        /// adding or removing items raises CollectionChanged on the ObservableCollection itself
        /// instead.
        /// </summary>
        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsIntro { get; set; }

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsEvent { get; set; }

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsResponsive { get; set; }

        /// <summary>
        /// Each EverythingOk percentage sits after the CallerTexts list of the same topic
        /// (responsive, breathing, pain, medical history, medication, injuries), and all six share
        /// the EVERYTHINGOK group.
        /// </summary>
        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKRESPONSIVEPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkResponsivePercent { get; set; } = 0;

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsBreathing { get; set; }

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKBREATHINGPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkBreathingPercent { get; set; } = 0;

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsPain { get; set; }

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKPAINPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkPainPercent { get; set; } = 0;

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsMedicalHistory { get; set; }

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKMEDICALHISTORYPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkMedicalHistoryPercent { get; set; } = 0;

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsMedication { get; set; }

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKMEDICATIONPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkMedicationPercent { get; set; } = 0;

        [Reactive]
        public ObservableCollection<MissionCallerText> CallerTextsInjuries { get; set; }

        [Reactive]
        [Display(Name = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOKINJURIESPERCENT", GroupName = "G_MISSIONOPTIONSAMBULANCE_EVERYTHINGOK", ResourceType = typeof(Loc))]
        public int EverythingOkInjuriesPercent { get; set; } = 0;

        /// <summary>
        /// Holds StringWrapper items rather than plain strings, unlike DoctorRequestReasons below.
        /// </summary>
        [Reactive]
        public ObservableCollection<StringWrapper> DoctorRequestTexts { get; set; }

        /// <summary>
        /// Obsolete makes the compiler warn at each use, but the property still stores its value
        /// and still notifies like the others.
        /// </summary>
        [Obsolete("DoctorRequestReasons is deprecated, use DoctorRequestTexts instead.")]
        [Reactive]
        public ObservableCollection<string> DoctorRequestReasons { get; set; }

        /// <summary>
        /// Nullable and null by default, with no Display attribute, so it gets no localized label
        /// or group.
        /// </summary>
        [Reactive]
        public int? AdventCalendarDay { get; set; } = null;


        /// <summary>
        /// Gives the object's text form from Name alone; no other property affects it.
        /// </summary>
        public override string ToString()
        {
            // A null Name becomes the empty string, so callers never get null from ToString; any
            // other Name, including "", is returned as it is.
            return Name == null ? "" : Name;
        }
    }
}
