/*
 * Builds a new Keyword from an existing one, copying each listed field.
 */
using com.SIMDispatcher.Shared.Models;
using System.Collections.ObjectModel;

namespace com.SIMDispatcher.Shared.Extensions;

public static class KeywordExtensions
{
    public static Keyword Copy(this Keyword keyword)
    {
        // RequiredEquipment and Tasks get new collections that hold the same element objects.
        // Adding or removing items in the copy leaves the source lists alone, but editing an item
        // shows in both. Null collections stay null, and DispatchGroups is assigned as is, without
        // being put in a new collection.
        return new Keyword()
        {
            Id = keyword.Id,
            CommandcenterId = keyword.CommandcenterId,
            AmountAmbulance = keyword.AmountAmbulance,
            AmountAmbulanceDoctor = keyword.AmountAmbulanceDoctor,
            AmountAmbulanceICU = keyword.AmountAmbulanceICU,
            AmountAmbulanceSmall = keyword.AmountAmbulanceSmall,
            AmountDoctor = keyword.AmountDoctor,
            AmountDoctorGround = keyword.AmountDoctorGround,
            AmountHelicopter = keyword.AmountHelicopter,
            AmountHelicopterICU = keyword.AmountHelicopterICU,
            IsForAmbulanceLying = keyword.IsForAmbulanceLying,
            IsForAmbulanceSitting = keyword.IsForAmbulanceSitting,
            IsForFireAlarmSystem = keyword.IsForFireAlarmSystem,
            DispatchGroups = keyword.DispatchGroups,
            IsPoliceRequired = keyword.IsPoliceRequired,
            Urgent = keyword.Urgent,
            Name = keyword.Name,
            RequiredEquipment = keyword.RequiredEquipment != null ? new ObservableCollection<UnitEquipment>(keyword.RequiredEquipment) : null,
            Tasks = keyword.Tasks != null ? new ObservableCollection<KeywordTask>(keyword.Tasks) : null
        };
    }
}
