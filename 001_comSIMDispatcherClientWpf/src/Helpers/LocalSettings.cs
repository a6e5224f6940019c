/*
 * Reads and writes string key/value pairs in the appSettings section of a config file under the
 * user's local application data folder. Each call opens that file again, so nothing is cached
 * between calls. Get returns raw strings, GetAs turns them into bool, int or string, and
 * AddOrUpdate writes a value and saves the file. Every failure is logged with Serilog and
 * swallowed: reads fall back to an empty string or default(T), and writes are dropped. The
 * constants are the key names callers pass in.
 */
using System;
using System.Configuration;
using System.IO;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

/// <summary>
/// Local user settings, stored in app.config in %local-application-data%/GARVAZA/SIM Dispatcher/
/// </summary>
internal static class LocalSettings
{
    /// <summary>
    /// Values are always stored as strings; bools go through bool.ToString and are written as
    /// "True" or "False".
    /// </summary>
    internal const string SettingsKeyInterfaceLanguage = "InterfaceLanguage";
    internal const string SettingsKeyTheme = "Theme";
    internal const string SettingsKeyEulaVersion = "EulaVersion";

    internal const string SettingsKeyDispatchCentersSearchTerm = "DispatchCentersSearchTerm";
    internal const string SettingsKeyDispatchCentersCountry = "DispatchCentersCountry";
    internal const string SettingsKeyDispatchCentersState = "DispatchCentersState";
    internal const string SettingsKeyDispatchCentersOnlyAdmin = "DispatchCentersOnlyAdmin";
    internal const string SettingsKeyDispatchCentersOnlyRecommended = "DispatchCentersOnlyRecommended";

    internal const string SettingsKeySimulationDispolistHideClosed = "SimulationDispolistHideClosed";
    internal const string SettingsKeySimulationDispolistHideDispatched = "SimulationDispolistHideDispatched";
    internal const string SettingsKeySimulationDispolistHidePlanned = "SimulationDispolistHidePlanned";

    internal const string SettingsKeySimulationMapShowOperations = "SimulationMapShowOperations";
    internal const string SettingsKeySimulationMapShowStatus2 = "SimulationMapShowStatus2";
    internal const string SettingsKeySimulationMapShowStatus6 = "SimulationMapShowStatus6";

    internal const string SettingsKeySimulationNotificationsHideFms = "SimulationNotificationsHideFms";
    internal const string SettingsKeySimulationNotificationsHideInformation = "SimulationNotificationsHideInformation";
    internal const string SettingsKeySimulationNotificationsHideReminder = "SimulationNotificationsHideReminder";

    /// <summary>
    /// Unlike the other keys, this stored key string repeats the constant's own name.
    /// </summary>
    internal const string SettingsKeyActiveSession = "SettingsKeyActiveSession";

    /// <summary>
    /// Returns the stored string, or an empty string when the key is absent or the read fails.
    /// </summary>
    internal static string Get(string key)
    {
        try
        {
            var appBasePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARVAZA", "SIM Dispatcher", "App.config");
            ExeConfigurationFileMap configFile = new()
            {
                ExeConfigFilename = appBasePath
            };
            var appConfig = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
            var settings = appConfig.AppSettings.Settings;
            var element = settings[key];

            return element?.Value ?? "";
        }
        catch (ConfigurationErrorsException e)
        {
            // A config error whose message mentions an invalid character makes this delete the
            // settings file, so later calls start without it, and this call still returns empty.
            // Other config errors leave the file in place.
            if (e.Message.Contains("is an invalid character"))
            {
                Serilog.Log.Error(e, "Get LocalSettings failed: {Message}", e.Message);
                var appBasePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARVAZA", "SIM Dispatcher", "App.config");
                File.Delete(appBasePath);
                return "";
            }
            else
            {
                Serilog.Log.Error(e, "Get LocalSettings failed: {Message}", e.Message);
                return "";
            }
        }
        catch (Exception e)
        {
            Serilog.Log.Error(e, "Get LocalSettings failed: {Message}", e.Message);
            return "";
        }
    }

    /// <summary>
    /// Returns default(T) when the value is missing or blank, cannot be parsed, or T is not bool,
    /// int or string. For example, "True" with T=bool gives true, "abc" with T=int gives 0, and "5"
    /// with T=long gives 0.
    /// </summary>
    internal static T GetAs<T>(string key)
    {
        try
        {
            var appBasePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARVAZA", "SIM Dispatcher", "App.config");
            ExeConfigurationFileMap configFile = new()
            {
                ExeConfigFilename = appBasePath
            };
            var appConfig = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
            var settings = appConfig.AppSettings.Settings;
            var element = settings[key];
            var rawValue = element?.Value;

            // Values made only of whitespace count as missing.
            if (string.IsNullOrWhiteSpace(rawValue))
            {
                return default; // null für nullable, false für bool, 0 für int
            }

            // Versuch 1: bool
            if (typeof(T) == typeof(bool) && bool.TryParse(rawValue, out bool boolValue))
            {
                // Boxing through object is needed because the compiler cannot convert bool to a
                // generic T directly; the same holds for the int and string branches.
                return (T)(object)boolValue;
            }

            // Versuch 2: int
            if (typeof(T) == typeof(int) && int.TryParse(rawValue, out int intValue))
            {
                return (T)(object)intValue;
            }

            // Versuch 3: string
            if (typeof(T) == typeof(string))
            {
                return (T)(object)rawValue;
            }

            // Fallback
            return default;
        }
        catch (Exception e)
        {
            Serilog.Log.Error(e, "Get LocalSettings failed: {Message}", e.Message);
            return default;
        }
    }

    /// <summary>
    /// Writes "True" or "False", which bool.TryParse in GetAs&lt;bool&gt; reads back because it
    /// ignores case.
    /// </summary>
    internal static void AddOrUpdate(string key, bool value)
    {
        AddOrUpdate(key, value.ToString());
    }
    internal static void AddOrUpdate(string key, string value)
    {
        try
        {
            var appBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARVAZA", "SIM Dispatcher", "App.config");
            ExeConfigurationFileMap configFile = new()
            {
                ExeConfigFilename = appBasePath
            };
            var appConfig = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
            var settings = appConfig.AppSettings.Settings;
            // A new key is added and an existing one is overwritten, so a key is never stored
            // twice.
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            // Without Save the change exists only in the in-memory configuration object.
            appConfig.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(appConfig.AppSettings.SectionInformation.Name);
        }
        catch (Exception e)
        {
            // Callers get no signal that a write failed; the value is simply not stored.
            Serilog.Log.Error(e, "AddOrUpdate LocalSettings failed: {Message}", e.Message);
        }
    }
}
