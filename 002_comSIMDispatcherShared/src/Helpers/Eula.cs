/*
 * Returns the whole text of one embedded manifest resource; if that name is not found the stream
 * is null and the StreamReader constructor throws.
 */
using System.Reflection;

namespace com.SIMDispatcher.Shared.Helpers;

public static class Eula
{
    public static string Get()
    {
        var assembly = Assembly.GetExecutingAssembly();
        var resourceName = $"com.SIMDispatcher.Shared.Resources.EULA_de.txt";

        using var stream = assembly.GetManifestResourceStream(resourceName);
        using var reader = new StreamReader(stream!);

        return reader.ReadToEnd();
    }
}
