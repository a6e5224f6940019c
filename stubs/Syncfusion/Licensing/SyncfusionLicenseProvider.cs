// Stand-in for Syncfusion's licence registration (Syncfusion WPF controls are not available here).
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    // The stand-in has no licensing: the key is accepted and nothing is done with it.
    public static void RegisterLicense(string licenseKey)
    {
    }
}
