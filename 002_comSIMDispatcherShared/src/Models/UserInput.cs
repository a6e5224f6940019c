/*
 * Stores text a user entered at a location kind, with the user id and the creation time.
 */
using System;

namespace com.SIMDispatcher.Shared.Models
{
	public class UserInput
	{
		public int Id { get; set; }
		public int UserId { get; set; }
		public UserInputLocation Location { get; set; }
		public string Text { get; set; }
		public DateTime CreatedOn { get; set; }
	}
}
