/*
 * Notification categories numbered 0 and 2 to 9. No member has the value 1, so casting 1 gives an
 * undefined value.
 */
using System.Threading.Tasks;

namespace com.SIMDispatcher.Shared.Models
{
    public enum NotificationCateory
    {
        Information = 0,
        StatusChange = 2,
        SpeakingRequest = 3,
        SpeakingRequestUrgent = 4,
        DispatcherChanges = 5,
        FireAlertSystem = 6,
        PickupReminder = 7,
        Servermessage = 8,
        Task = 9,
    }
}
