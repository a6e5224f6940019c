using System;
using System.Collections.Generic;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// A summary of a command center for listing and index views, holding ownership, popularity and
    /// rating figures without the game content. Each [Reactive] setter raises a change
    /// notification, so views bound to a list of these entries refresh when a value changes.
    /// HeaderImageId is only filled for the Exam category and is null for every other category.
    /// Rating is nullable and stays null when there are no reviews to average, which keeps "no
    /// rating yet" distinct from an actual low score. ChangedOn is null when no changes have been
    /// made, so code that sorts or displays by last change must handle a missing date.
    /// ContributionUsers holds plain usernames rather than user ids and may be null, so callers
    /// should check it before enumerating.
    /// </summary>
    public class IndexCommandcenter : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the unique identifier for the object.
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        [Reactive] public string Name { get; set; }
        /// <summary>
        /// Gets or sets the category associated with a <see cref="CommandcenterCategory"/>.
        /// </summary>
        [Reactive] public CommandcenterCategory Category { get; set; }
        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        [Reactive] public int StateId { get; set; }
        /// <summary>
        /// Gets or sets the id of the header image. Only available on the <see cref="Category"/> <see cref="CommandcenterCategory.Exam"/>.
        /// </summary>
        [Reactive] public Guid? HeaderImageId { get; set; }
        /// <summary>
        /// Gets or sets the name of the state.
        /// </summary>
        [Reactive] public string StateName { get; set; }
        /// <summary>
        /// Gets or sets the country the commandcenter belongs to.
        /// </summary>
        [Reactive] public Country Country { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the item is public.
        /// </summary>
        [Reactive] public bool IsPublic { get; set; }
        /// <summary>
        /// Gets or sets the unique identifier of the user who owns the commandcenter.
        /// </summary>
        [Reactive] public int OwnerUserId { get; set; }
        /// <summary>
        /// Gets or sets the number of currently registered players.
        /// </summary>
        [Reactive] public int ActivePlayers { get; set; }
        /// <summary>
        /// Gets or sets the indicator, wether the commandcenter is marked as recommended.
        /// </summary>
        [Reactive] public bool IsRecommended { get; set; }
        /// <summary>
        /// Gets or sets the average rating of the commandcenter.
        /// </summary>
        [Reactive] public double? Rating { get; set; }
        /// <summary>
        /// Gets or sets the list of users who have contributed to commandcenter content.
        /// </summary>
        [Reactive] public List<string> ContributionUsers { get; set; }
        /// <summary>
        /// Gets or sets the date and time of the last change. Set to null if no changes have been made.
        /// </summary>
        [Reactive] public DateTime? ChangedOn { get; set; }
        /// <summary>
        /// Gets or sets the date and time when the object was created.
        /// </summary>
        [Reactive] public DateTime CreatedOn { get; set; }
    }
}
