using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Pairs a hospital department with the percentage of cases sent to it; the department may be null,
/// so consumers must check it before use.
/// </summary>
public class MissionPatientHospitalDepartment : ReactiveObject
{
    private int _requiredPercent;
    private PoiHospitalDepartment? _hospitalDepartment;
    
    /// <summary>
    /// Specified in what percentage of the case a vehicle should go to this hospital wing.
    /// </summary>
    [Reactive]
    public int RequiredPercent { get => _requiredPercent; set => this.RaiseAndSetIfChanged(ref _requiredPercent, value);}
    /// <summary>
    /// Hospital department
    /// </summary>
    [Reactive]
    public PoiHospitalDepartment? HospitalDepartment { get => _hospitalDepartment; set => this.RaiseAndSetIfChanged(ref _hospitalDepartment, value); }
}
