/*
 * Boots the WPF client. The constructor wires UI-thread exceptions to Sentry, registers the
 * grid-control license and picks the hashed file-cache layout. The startup handler then sets up a
 * daily rolling Serilog file log, deals with an already running instance, applies the culture and
 * theme stored in LocalSettings, and shows the launcher window from the service provider. The
 * language is set before the FrameworkElement language override, which reads
 * CultureInfo.CurrentCulture, and both run before the launcher is created. Any startup failure is
 * logged as fatal and ends the application.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Extensions.DependencyInjection;
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Windows.Launcher;
using com.SIMDispatcher.Shared;
using Sentry;
using Serilog;
using Syncfusion.Licensing;

namespace com.SIMDispatcher.Client.Wpf;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public App()
    {
        // Hooked first so that exceptions escaping UI-thread handlers are reported to Sentry.
        DispatcherUnhandledException += App_DispatcherUnhandledException;
        SentrySdk.Init(options =>
        {
            // Disabled unless a DSN is given through the SENTRY_DSN environment variable.
            options.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "";
            options.Debug = false;
            options.TracesSampleRate = 1.0;
        });
        SyncfusionLicenseProvider.RegisterLicense("<syncfusion-license-key>");
        // Set before any FileCache is created, such as the map tile cache in MapWindow.
        FileCache.DefaultCacheManager = FileCacheManagers.Hashed;
    }

    private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
        SentrySdk.CaptureException(e.Exception);
        // Marking the exception handled keeps the application running after the report instead of
        // terminating it.
        e.Handled = true;
    }

    /// <summary>
    /// Resolves the UI culture from the InterfaceLanguage setting, saving "System" when none is
    /// stored. "System" maps de-CH, de-AT and de-DE to de_DE and every other culture to en_US. The
    /// underscore form becomes a culture name, so de_DE turns into de-DE, and is applied to Loc and
    /// to both thread cultures. A failure is only logged and leaves the current cultures in place.
    /// </summary>
    private static void SetLanguageDictionary()
    {
        try
        {
            var interfaceLanguage = LocalSettings.Get("InterfaceLanguage");

            if (string.IsNullOrWhiteSpace(interfaceLanguage))
            {
                interfaceLanguage = "System";
                LocalSettings.AddOrUpdate("InterfaceLanguage", interfaceLanguage);
            }

            if (interfaceLanguage.Equals("System"))
                interfaceLanguage = Thread.CurrentThread.CurrentCulture.ToString() switch
                {
                    "de-CH" => "de_DE",
                    "de-AT" => "de_DE",
                    "de-DE" => "de_DE",
                    _ => "en_US"
                };

            Loc.Culture = new CultureInfo(interfaceLanguage.Replace("_", "-"));
            Thread.CurrentThread.CurrentUICulture = Loc.Culture;
            // CurrentCulture is changed too, so number and date formatting follows the interface
            // language.
            Thread.CurrentThread.CurrentCulture = Loc.Culture;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SetLanguage failed: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// Defaults a missing Theme setting to Light and saves it. Only "Dark" changes anything, by
    /// merging the dark color dictionary into the application resources, so any other value keeps
    /// the light look.
    /// </summary>
    private static void SetTheme()
    {
        try
        {
            var theme = LocalSettings.Get("Theme");

            if (string.IsNullOrWhiteSpace(theme))
            {
                theme = "Light";
                LocalSettings.AddOrUpdate("Theme", theme);
            }

            if (theme.Equals("Dark"))
                Current.Resources.MergedDictionaries.Add(new ResourceDictionary
                    { Source = new Uri("/SIM Dispatcher;component/Resources/Styles/ColorsDark.xaml", UriKind.RelativeOrAbsolute) });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SetTheme failed: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// async void is required for an event handler; awaiting the killed process means the rest of
    /// startup only runs once the old instance has exited.
    /// </summary>
    private async void OnStartup(object sender, StartupEventArgs e)
    {
        try
        {
            // Writes one file per day under local application data; the rolling file sink inserts
            // the date after the dash in client-.txt.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Information()
                .WriteTo.File(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "GARVAZA", "SIM Dispatcher", "Logs", "client-.txt"),
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    rollingInterval: RollingInterval.Day)
                .CreateLogger();

            Log.Information("Starting up");
            Log.Information("InternalVersion: 3.3.1");
            Log.Information($"AssemblyVersion: {Assembly.GetExecutingAssembly().GetName().Version}");
            Log.Information($"OSVersion: {Environment.OSVersion}");
            Log.Information($"RuntimeInformation: {RuntimeInformation.FrameworkDescription}");

            if (SingleInstance.AlreadyRunning())
            {
                Log.Warning("Instance already running");

                if (Dialog.ShowYesNo("SIM Dispatcher läuft bereits",
                        "Eine Instanz von SIM Dispatcher läufts bereits oder wurde nicht korrekt beendet. Soll die alte Instanz beendet werden?"))
                {
                    // MinBy on start time picks the earliest-started process with this name.
                    var process = Process.GetProcessesByName("SIM Dispatcher").MinBy(x => x.StartTime);

                    if (process != null)
                    {
                        Log.Information($"Process \"{process.ProcessName}\" still running, waiting for exit");
                        process.Kill();
                        await process.WaitForExitAsync();
                    }
                }
                else
                {
                    // Declining ends this instance before any culture, theme or window is set up.
                    Current.Shutdown();
                    return;
                }
            }

            SetLanguageDictionary();
            // OverrideMetadata has to run before elements are created and here takes the culture
            // just applied, so WPF bindings format with it instead of en-US.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(
                    CultureInfo.CurrentCulture.IetfLanguageTag)));
            SetTheme();

            // GetService returns null when the window is not registered, and then nothing is
            // shown.
            var launcher = ServiceProviderFactory.ServiceProvider.GetService<LauncherWindow>();
            launcher?.Show();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Startup failed: {Message}", ex.Message);
            // Without a window nothing would end the process.
            Current.Shutdown();
        }
    }
}
