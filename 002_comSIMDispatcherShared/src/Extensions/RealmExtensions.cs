/*
 * Builds a realm's API base address by joining the scheme (https when secure, http otherwise),
 * "://", the hostname and "/api".
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class RealmExtensions
{
    public static string GetApiAdress(this Realm realm, bool secureConnection)
    {
        return (secureConnection ? "https" : "http") + "://" + realm.Hostname + "/api";
    }
}
