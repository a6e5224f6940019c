/*
 * Describes a user's personal access token by id, short form, description, expiry with offset and
 * a revocation flag.
 */
namespace com.SIMDispatcher.Shared.Models;

public class PersonalAccessToken
{
    public long Id { get; set; }
    public long UserId { get; set; }

    public string? TokenShort { get; set; }

    public string? Description { get; set; }
    public DateTimeOffset ValidUntil { get; set; }

    public bool IsRevoked { get; set; }
}
