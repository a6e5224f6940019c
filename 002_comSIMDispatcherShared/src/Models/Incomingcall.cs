/*
 * Extends Call with the line the call arrives on and the name, gender, category and location of
 * the call's participant.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class IncomingCall : Call
    {
        /// <summary>
        /// Gets or sets the CallerLine.
        /// </summary>
        public IncomingCallLine Line { get; set; }
        public Location ParticipantLocation { get; set; }
        public string ParticipantFirstName { get; set; }
        public string ParticipantLastName { get; set; }
        public Gender ParticipantGender { get; set; }
        /// <summary>
        /// Nullable, unlike the other participant fields, so a participant can have no unit id.
        /// </summary>
        public int? ParticipantUnitId { get; set; }
        public CallParticipantCategory ParticipantCategory { get; set; }
    }
}
