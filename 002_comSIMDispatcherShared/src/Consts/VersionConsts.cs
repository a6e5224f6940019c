/*
 * AppVersion is a mutable static field, unlike the two constants, so it can be set at runtime.
 */
namespace com.SIMDispatcher.Shared.Consts;

public static class VersionConsts
{
    public const string ClientVersion = "3.3.1";
    public const int EulaVersion = 2;
    public static string AppVersion = "1.0.0";
}
