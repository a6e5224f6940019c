/*
 * Records one report with the reporting user's id, a second UserId, a reason, free text and the
 * creation time.
 */
using System;

namespace com.SIMDispatcher.Shared.Models
{
	public class UserReport
	{
		public DateTime CreatedOn { get; set; }
		public int Id { get; set; }
		public UserReportReason Reason { get; set; }
		public int ReportByUserId { get; set; }
		public string Text { get; set; }
		public int UserId { get; set; }
	}
}
