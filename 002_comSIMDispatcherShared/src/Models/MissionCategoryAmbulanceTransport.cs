/*
 * Transport kinds numbered 1 to 4, with NotSet as 0 and the default value.
 */
using System.Text.Json;

namespace com.SIMDispatcher.Shared.Models
{
    public enum MissionCategoryAmbulanceTransport
    {
        NotSet = 0,
        Ambulant = 1,
        Discharge = 2,
        Hospitalization = 3,
        Transfer = 4,
    }
}
