// Stand-in for the DeviceId.Windows package: the OnWindows extension of DeviceId's DeviceIdBuilder.
// It adds no components itself; on Windows it runs the caller's configuration, elsewhere nothing.
using System;

namespace DeviceId
{
    /// <summary>Handed to the configuration passed to OnWindows.</summary>
    public sealed class WindowsDeviceIdBuilder
    {
    }

    public static class WindowsDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
        {
            if (OperatingSystem.IsWindows())
            {
                windowsBuilderConfiguration(new WindowsDeviceIdBuilder());
            }
            return builder;
        }
    }
}
