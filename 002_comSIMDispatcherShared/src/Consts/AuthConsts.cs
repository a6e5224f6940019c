/*
 * Holds the shared authentication strings: claim type and role names, an access token lifetime in
 * minutes, the JWT audience and issuer, and a list of reserved usernames. It has no logic, so
 * these values matter only where other code compares against them.
 */
namespace com.SIMDispatcher.Shared.Consts;

public static class AuthConsts
{
    /// <summary>
    /// Each claim type's value is the same text as its name, so a claim stored under one of these
    /// keys reads back under identical text.
    /// </summary>
    public static class ClaimTypes
    {
        public const string UserId = "UserId";
        public const string UserRank = "UserRank";
        public const string Description = "Description";
        public const string RealmName = "RealmName";
        public const string RealmHostname = "RealmHostname";
        public const string RealmIsPtr = "RealmIsPtr";
        public const string RealmCountry = "RealmCountry";
        public const string RealmVersion = "RealmVersion";
    }


    public static class Roles
    {
        public const string User = "User";
        public const string UserApi = "UserApi";
        public const string Mvp = "Mvp";
        public const string Developer = "Developer";
        public const string Admin = "Admin";
        public const string Logon = "Logon";
        public const string Realm = "Realm";
    }

    /// <summary>
    /// These are compile-time constants, so callers in other assemblies get copies of the values
    /// and must be rebuilt to see a change.
    /// </summary>
    public const int ValidMinutesAccessToken = 5;
    /// <summary>
    /// Audience and issuer hold the same host string, and changing only one of them makes them
    /// differ.
    /// </summary>
    public const string JwtAudience = "account.dispatchgame.example";
    public const string JwtIssuer = "account.dispatchgame.example";

    /// <summary>
    ///     Username must be unique and since admins should not be confused with other administrators we keep portmasters
    ///     away
    /// </summary>
    public static readonly string[] ForbiddenUsernames =
    {
        "admin",
        "kundendienst",
        "support",
        "customer",
        "root",
        "master",
        "moderator",
        "mvp",
        "administrator",
        "system",
        "community",
        "info",
        "name",
        "user",
        "nickname",
        "discourse"
    };
}
