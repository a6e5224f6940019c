/*
 * Mission categories numbered 0 to 5, with Empty as 0 and therefore the default value.
 */
using System.Text.Json;

namespace com.SIMDispatcher.Shared.Models
{
    public enum MissionCategory
    {
        Empty = 0,
        AmbulanceRegular = 1,
        AmbulanceUrgent = 2,
        AmbulanceUrgentWithDoctor = 3,
        IcuTransfer = 4,
        FireAndRescue = 5,
    }
}
