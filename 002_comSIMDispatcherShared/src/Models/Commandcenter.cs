using ReactiveUI.Fody.Helpers;
using ReactiveUI;

using System.Collections.ObjectModel;

using com.SIMDispatcher.Shared.Extensions;

using RestSharp;

using Serilog;

namespace com.SIMDispatcher.Shared.Models
{
  /// <summary>
  ///   A commandcenter in SimDispatcher that can operates departments.
  /// </summary>
  public class Commandcenter : ReactiveObject
  {
    #region Reactive properties
    /// <summary>
    /// The unique identifier of this commandcenter.
    /// </summary>
    [Reactive]
    public int Id { get; set; }
    /// <summary>
    /// The name of this commandcenter.
    /// </summary>
    [Reactive]
    public string? Name { get; set; }
    /// <summary>
    /// The category of this commandcenter.
    /// </summary>
    [Reactive]
    public CommandcenterCategory Category { get; set; }
    /// <summary>
    /// The country this Commandcenter layters on.
    /// </summary>
    [Reactive]
    public Country? Country { get; set; }
    /// <summary>
    /// The unique identifier of the state.
    /// </summary>
    [Reactive]
    public int? StateId { get; set; }
    /// <summary>
    /// The unique identifier of the address.
    /// </summary>
    [Reactive]
    public int? AddressId { get; set; }
    /// <summary>
    ///   The unique identifier of the header image.
    /// </summary>
    [Reactive]
    public Guid? HeaderImageId { get; set; }
    /// <summary>
    /// The address of this Commandcenter.
    /// </summary>
    [Reactive]
    public Address? Address { get; set; }
    /// <summary>
    /// If this is a public commandcenter.
    /// </summary>
    [Reactive]
    public bool IsPublic { get; set; }
    /// <summary>
    ///   Is the commandcenter configured correctly and all mandatory fields and at least one department of each is set?
    /// </summary>
    [Reactive]
    public bool? HasErrors { get; set; }
    /// <summary>
    /// All options like if responsetimes are displayed in minutes or seconds (also decimals allowed).
    /// </summary> 
    public ObservableCollection<CommandcenterOption>? Options { get; set; }
    /// <summary>
    /// The unique identifier of the inital owner of this commandcenter.
    /// </summary>
    [Reactive]
    public int OwnerUserId { get; set; }
    /// <summary>
    /// If this is a recommended commandcenter.
    /// </summary>
    [Reactive]
    public bool IsRecommended { get; set; }
    /// <summary>
    /// The rating of this commandcenter.
    /// </summary>
    [Reactive]
    public double? Rating { get; set; }
    /// <summary>
    /// The count of active players.
    /// </summary>
    [Reactive]
    public int ActivePlayers { get; set; }
    /// <summary>
    /// The datetime this commandcents was last edited.
    /// </summary>
    [Reactive]
    public DateTime? ChangedOn { get; set; }
    /// <summary>
    /// The datetime this commandcents was created.
    /// </summary>
    [Reactive]
    public DateTime CreatedOn { get; set; }
    #region CommandcenterCategory.EmergencyCenter
    /// <summary>
    ///   Dispatch patient transfer.
    /// </summary>
    [Reactive]
    public bool DispatchPatient { get; set; }
    /// <summary>
    ///   Dispatch ambulance operations.
    /// </summary>
    [Reactive]
    public bool DispatchAmbulance { get; set; }
    /// <summary>
    ///   Dispatch Fire missions.
    /// </summary>
    [Reactive]
    public bool DispatchFire { get; set; }
    /// <summary>
    /// If tornado is enabled the max players who can play on the commandcenter.
    /// </summary>
    [Reactive]
    public int MaxPlayers { get; set; }
    /// <summary>
    /// If tornado is enabled the operations generated per year for the whole managed area (no other commandcenter included).
    /// </summary>
    [Reactive]
    public int OperationsPerYear { get; set; }
    /// <summary>
    /// The office number to be used for calls from the public.
    /// </summary>
    [Reactive]
    public string? CallNumberOffice { get; set; }
    /// <summary>
    /// The emergeny number to be used for calls from the public.
    /// </summary>
    [Reactive]
    public string? CallNumberEmergency { get; set; }
    /// <summary>
    /// The phonenumber to be used for calls from other commandcenters or to be called by this one.
    /// </summary>
    [Reactive]
    public string? CallNumberPatient { get; set; }
    /// <summary>
    /// The text to be presented in case someone input text instead of talking.
    /// </summary>
    [Reactive]
    public string? CallTextOffice { get; set; }
    /// <summary>
    /// The text to be presented in case someone input text instead of talking.
    /// </summary>
    [Reactive]
    public string? CallTextEmergency { get; set; }
    /// <summary>
    /// The text to be presented in case someone input text instead of talking.
    /// </summary>
    [Reactive]
    public string? CallTextPatient { get; set; }
    /// <summary>
    /// In the managed area the main response times (emergency missions). 
    /// </summary>
    [Reactive]
    public int ResponseTimeMainMax { get; set; }
    /// <summary>
    /// In the managed area the main response times (emergency missions).  
    /// </summary>
    [Reactive]
    public int ResponseTimeMainMin { get; set; }
    /// <summary>
    /// In the managed area the second response times (transport missions). 
    /// </summary>
    [Reactive]
    public int ResponseTimeSecondMax { get; set; }
    /// <summary>
    /// In the managed area the second response times (transport missions). 
    /// </summary>
    [Reactive]
    public int ResponseTimeSecondMin { get; set; }
    /// <summary>
    /// The percent of patients that have to visit/reside in the hospital.
    /// </summary>
    [Reactive]
    public int PatientHospitalizationPercent { get; set; }
    /// <summary>
    /// The percent of patients which are released by the hospital and wont than need a transport home.
    /// </summary>
    [Reactive]
    public int PatientHospitalDischargePercent { get; set; }
    /// <summary>
    /// The percent of patients which just need a transport to an other hospital.
    /// </summary>
    [Reactive]
    public int PatientHospitalTransferPercent { get; set; }
    /// <summary>
    /// The percent of patients which was in the hospital and need to return.
    /// </summary>
    [Reactive]
    public int PatientHospitalAmbulantPercent { get; set; }
    /// <summary>
    /// The percent of patients which can be directly pickup without any other information.
    /// </summary>
    [Reactive]
    public int PatientPickupImmediatelyPercent { get; set; }
    ///<summary>
    /// How continent the system is in assigning how many of the percents results in is initially in the hospital.
    /// </summary>
    [Reactive]
    public int PatientHospitalizationFromHomePercent { get; set; }
    /// <summary>
    /// How continent the system is in assigning how many of the percents results to the nursing home.
    /// </summary>
    [Reactive]
    public int PatientHospitalDischargeToNursingHomePercent { get; set; }
    /// <summary>
    /// If a call should be reduced on saturdays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReduceAmublanceSaturdayPercent { get; set; }
    /// <summary>
    /// If a call should be reduced on sundays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReduceAmublanceSundayPercent { get; set; }
    /// <summary>
    /// If a call should be reduced on saturdays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReducePatientSaturdayPercent { get; set; }
    /// <summary>
    /// If a call should be reduced on sundays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReducePatientSundayPercent { get; set; }
    /// <summary>
    /// If a call should be reduced on saturdays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReduceIcuTransferSaturdayPercent { get; set; }
    /// <summary>
    /// If a call should be reduced on sundays it can be reduced to this percent.
    /// </summary>
    [Reactive]
    public int ReduceIcuTransferSundayPercent { get; set; }
    /// <summary>
    /// The amount of keywords per emergency.
    /// </summary>
    [Reactive]
    public int KeywordsPerOperation { get; set; }
    /// <summary>
    /// The lanuages used for the keywords.
    /// </summary>
    public ObservableCollection<Language>? Languages { get; set; }
    /// <summary>
    /// If a special search format should be used for geocoding operations.
    /// </summary>
    /// <remarks>{ADDRESSTYPE} would be the specialclass/buildingclass,
    /// {KEYWORD} the keyword,
    /// {STREETTYPE} the streettype,
    /// {STREETNAME} the streetname,
    /// {PLACE} the city or place where the vicitim resides,
    /// {COUNTRY} the country iso region code like DE or AT
    ///</remarks>
    [Reactive]
    public string? CustomGeocodingSearchFormat { get; set; }
    /// <summary>
    /// If set a new topic in discourse when a commandcenter is created will log each operation to this topic.
    /// </summary>
    [Reactive]
    public long? DiscourseTopicId { get; set; }
    /// <summary>
    /// The areas managed by this commandcenter used to generate operations.
    /// </summary>
    public ObservableCollection<CommandcenterArea>? Areas { get; set; }
    /// <summary>
    /// If to use custom equipments, else will be populated with equipments from the dispatch center plugin
    /// </summary>
    public ObservableCollection<CommandcenterCustomEquipment>? CustomEquipments { get; set; }
    /// <summary>
    /// The usernames of the users who contributed to this commandcenter.
    /// </summary>
    public ObservableCollection<string>? ContributionUsers { get; set; }

    /// <summary>
    /// The unit speed percent if unit is driving top speed.
    /// </summary>
    [Reactive]
    public int UnitSpeedCarPercent { get; set; }
    /// <summary>
    /// The unit speed percent if unit is driving top speed.
    /// </summary>
    [Reactive]
    public int UnitSpeedTruckPercent { get; set; }
    /// <summary>
    /// The unit speed percent if unit is driving top speed with siren turned on.
    /// </summary>
    [Reactive]
    public int UnitSpeedCarSirenePercent { get; set; }
    /// <summary>
    /// The unit speed percent if unit is driving top speed with siren turned on.
    /// </summary>
    [Reactive]
    public int UnitSpeedTruckSirenePercent { get; set; }
    #endregion // CommandcenterCategory.EmergencyCenter
    #endregion

    /// <summary>
    /// Gives a readable label such as "&lt;category description&gt; Name #12" for lists and logs; a
    /// null Name leaves an empty gap between the category and the id.
    /// </summary>
    public override string ToString()
    {
      // The category description is fetched without a language argument, so this label follows the
      // default language, not the user's choice.
      return $"{this.Category.GetDisplayDescription()} {this.Name} #{this.Id}";
    }
  }
}
