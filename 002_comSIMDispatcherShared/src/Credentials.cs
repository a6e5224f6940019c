/*
 * Holds a username, a password, a two-factor code that defaults to empty, and a session type as
 * one mutable set of values.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared;

public class Credentials
{
    public string Username { get; set; } = null!;
    public string Password { get; set; } = null!;
    public string TwoFactorCode { get; set; } = string.Empty;
    public SessionType SessionType { get; set; }
}
