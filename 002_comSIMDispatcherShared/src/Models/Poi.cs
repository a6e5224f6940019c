/*
 * Holds a point of interest as a ReactiveObject. ReactiveUI.Fody weaves change notifications into
 * each [Reactive] auto-property, so bound views update whenever a field is set. The address is
 * referenced both by AddressId and by an optional loaded Address object.
 */
using System.Collections.ObjectModel;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

public class Poi : ReactiveObject
{
    [Reactive] public int Id { get; set; }

    [Reactive] public int CommandcenterId { get; set; }

    [Reactive] public string Name { get; set; }

    [Reactive] public PoiCategory Category { get; set; }

    [Reactive] public int AddressId { get; set; }
    /// <summary>
    /// This is nullable while AddressId is a plain int, so code that reads address details must
    /// handle a missing object.
    /// </summary>
    [Reactive] public Address? Address { get; set; }

    [Reactive] public string? StreetNumber { get; set; }

    [Reactive] public string? SearchTags { get; set; }

    [Reactive] public double Lat { get; set; }

    [Reactive] public double Lng { get; set; }

    [Reactive] public string? VerbalName { get; set; }

    [Reactive] public string GermanGenus { get; set; }

    [Reactive] public ObservableCollection<PoiHospitalDepartment>? HospitalDepartments { get; set; }

    [Reactive] public bool UnitsDispatchTogether { get; set; }

    [Reactive] public int BonusMalus { get; set; }

    [Reactive] public bool MaxCareHospital { get; set; }

    [Reactive] public bool ExternalHospital { get; set; }

    [Reactive] public bool AutoPatientTransmission { get; set; }

    [Reactive] public bool FireAlarmSystem { get; set; }
    [Reactive] public bool ShowObjectNameAsCallerNumber { get; set; }

    public override string ToString()
    {
        // For Category X, Name "Central" and Id 7, this yields "X Central - ID: 7".
        return $"{Category} {Name} - ID: {Id}";
    }
}
