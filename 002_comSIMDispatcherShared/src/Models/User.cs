/*
 * Holds a user account. Only the names, username, email, full-version flag, trial end, rank and
 * special role raise change notifications when set. The id, session, lock, password, creation and
 * sync fields are plain properties.
 */
using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class User : ReactiveObject
    {
        public int Id { get; set; }
        [Reactive]
		public string? FirstName { get; set; }
		[Reactive]
		public string? LastName { get; set; }
		[Reactive]
		public string Username { get; set; }
		[Reactive]
		public string Email { get; set; }
		public int CurrentSessionId { get; set; }
		public bool EmailConfirmed { get; set; }
		public bool Locked { get; set; }
		public DateTime? LockedUtcUntil { get; set; }
		[Reactive]
		public bool Fullversion { get; set; }
		public bool PasswordExpired { get; set; }
		public bool MustChangeUsername { get; set; }
		[Reactive]
		public DateTime TrialUntil { get; set; }
		[Reactive]
		public int Rank { get; set; }
		[Reactive]
		public UserSpecialRole SpecialRole { get; set; }
		public DateTime CreatedOn { get; set; }
		public bool DiscourseSyncRequired { get; set; }

		public override string ToString()
		{
			// Joins the id, names, username and email into one line, and a null name shows as
			// empty text.
			return Id + " # | First/Last: " + FirstName + " " + LastName + " | Username: " + Username + " | Email: " + Email;
		}
	}
}
