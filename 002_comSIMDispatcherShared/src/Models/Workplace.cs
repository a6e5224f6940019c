/*
 * Holds one workplace's number, its user's identity, rank and name fields, a status code and the
 * last ping time, raising ReactiveUI change notifications for every property except IsJustJoined.
 */
using System;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

public class Workplace : ReactiveUI.ReactiveObject
{
	[Reactive]
	public int Number { get; set; }

	[Reactive]
	public int UserId { get; set; }

	[Reactive]
	public int UserRank { get; set; }

	[Reactive]
	public string UserFirstName { get; set; }

	[Reactive]
	public string UserLastName { get; set; }

	[Reactive]
	public string UserShortname { get; set; }

	[Reactive]
	public string Username { get; set; }

	[Reactive]
	public int Status { get; set; }

	[Reactive]
	public DateTime? LastPingUtcOn { get; set; }

	public bool IsJustJoined { get; set; }

	public override string ToString()
	{
		// Number 3 with UserShortname "ab" gives "ELP 3 (ab)"; a null shortname leaves empty
		// parentheses.
		return $"ELP {Number} ({UserShortname})";
	}
}
