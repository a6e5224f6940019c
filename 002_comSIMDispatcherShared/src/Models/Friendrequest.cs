using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a friendrequest entry.
    /// </summary>
    public class Friendrequest : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the id of the friendrequest entry.
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the id of the user who issued the request.
        /// </summary>
        [Reactive] public int ByUserId { get; set; }
        /// <summary>
        /// Gets or sets the username of the user who issued the request.
        /// </summary>
        [Reactive] public string ByUsername { get; set; }
        /// <summary>
        /// Gets or sets the id of the user who has received the request.
        /// </summary>
        [Reactive] public int TargetUserId { get; set; }
    }
}
