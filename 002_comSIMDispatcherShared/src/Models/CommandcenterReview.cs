using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a <see cref="CommandcenterReview"/>.
    /// </summary>
    public class CommandcenterReview : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the Commandcenter Id.
        /// </summary>
        [Reactive] public int CommandcenterId { get; set; }
        /// <summary>
        /// Gets or sets the time when created.
        /// </summary>
        [Reactive] public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Gets or sets the Id of the commandcenter reivew.
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the number of stars.
        /// </summary>
        [Reactive] public int? Stars { get; set; }
        /// <summary>
        /// Gets or sets the content of review. Html is allowed.
        /// </summary>
        [Reactive] public string Text { get; set; }
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        [Reactive] public int UserId { get; set; }
        /// <summary>
        /// Gets or sets the username of whom have written the review.
        /// </summary>
        [Reactive] public string Username { get; set; }
        /// <summary>
        /// Gets or sets a special role if there is one given. (User, Admin, Developer, Sim.dispatcher - Support, Sim.dispatcher - Staff)
        /// </summary>
        [Reactive] public string UserSpecialRole { get; set; }
    }
}
