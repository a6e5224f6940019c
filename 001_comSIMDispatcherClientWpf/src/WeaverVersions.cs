/// <summary>
/// Holds two dotted version strings as internal compile-time constants.
/// </summary>
internal class WeaverVersions
{
    internal const string FodyVersion = "6.8.0.0";
    internal const string ReactiveUI = "19.5.41.25387";
}
