using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// An emergency call that will be dispatched by the emergency center or send to an individual hospital if its a patient transfer.
    /// </summary>
    public class Call : ReactiveObject
    {
        /// <summary>
        /// The unique identifier of this call.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The theoretically number that was used to call the emergency center.
        /// </summary>
        public string CallerNumber { get; set; }
        /// <summary>
        /// The number of the workplace the user is connected to on sim.
        /// </summary>
        [Reactive]
        public int WorkplaceConnectedNumber { get; set; }

        
        /// <summary>
        /// The current state of the call.
        /// </summary>
        [Reactive]
        public CallState State { get; set; }

        /// <summary>
        /// The dialog(s) to get informed about patient illness etc.
        /// </summary>
        public List<CallDialog>? Dialogs { get; set; }
        /// <summary>
        /// Time when user can accept the call.
        /// </summary>
        [Reactive]
        public DateTime CallAcceptOn { get; set; }

        /// <summary>
        /// If the call was on hold.
        /// </summary>
        /// <remarks>Used for disabling the redial buttons.</remarks>
        public bool WasOnHold { get; set; }

    }
}
