/*
 * Extends Call with text for acceptance and an accept delay defaulting to zero.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class OutgoingCall : Call
    {
        public string TextOnAccept { get; set; }

        public int DelayToAccept { get; set; } = 0;
    }
}
