using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a friend entry.
    /// </summary>
    public class Friend : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the id of the friendship entry.
        /// DOES NOT correspond to a <see cref="Friendrequest"/> id!
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the id of the first user in the relationship.
        /// </summary>
        [Reactive] public int UserId1 { get; set; }
        /// <summary>
        /// Gets or sets the id of the second user in the relationship.
        /// </summary>
        [Reactive] public int UserId2 { get; set; }
        /// <summary>
        /// Gets or sets the username of the counter-part in the relationship.
        /// If you called this function as <see cref="UserId1"/> this is the username of
        /// <see cref="UserId2"/>.
        /// </summary>
        [Reactive] public string NotMeUsername { get; set; }
        /// <summary>
        /// Gets or sets the state of the counterpart.
        /// </summary>
        [Reactive] public FriendState NotMeState { get; set; }
        /// <summary>
        /// Gets or sets the date when this friendship was created.
        /// </summary>
        [Reactive] public DateTime CreatedOn { get; set; }
    }
}
