using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Client.Wpf.ViewModels.Backend;
using com.SIMDispatcher.Client.Wpf.ViewModels.Global;
using com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using com.SIMDispatcher.Client.Wpf.Windows;
using com.SIMDispatcher.Client.Wpf.Windows.Admin;
using com.SIMDispatcher.Client.Wpf.Windows.Backend;
using com.SIMDispatcher.Client.Wpf.Windows.Global;
using com.SIMDispatcher.Client.Wpf.Windows.Launcher;
using com.SIMDispatcher.Client.Wpf.Windows.Sim;
using com.SIMDispatcher.Shared.Implementations;
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Options;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using System;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Services;
using GARVAZA.Shared.Extensions;
using com.SIMDispatcher.Client.Wpf.Views.Launcher;
using com.SIMDispatcher.Client.Wpf.Consts;

namespace com.SIMDispatcher.Client.Wpf.Extensions
{
    /// <summary>
    /// Provides extension methods for registering SIM Dispatcher services, view models, views, and windows with an
    /// Microsoft.Extensions.DependencyInjection.IServiceCollection.
    /// </summary>
    /// <remarks>Use this static class as an extension of IServiceCollection to configure all necessary services,
    /// view models, views, and windows for the SIM Dispatcher application in one place. This centralizes registration
    /// logic and simplifies dependency injection setup. Typically used at application startup to ensure all required
    /// components are available for resolution.</remarks>
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Registers application-specific services, configuration options, and dependency injection mappings in the
        /// specified service collection.
        /// </summary>
        /// <remarks>This method configures cryptographic and logon options based on the current
        /// environment and maps interfaces to their implementations with transient, scoped and singleton lifetimes.
        /// It should be called during application startup after constructing the service collection, before building
        /// the service provider.</remarks>
        /// <param name="collection">The <see cref="IServiceCollection"/> to which the application services will be added.</param>
        /// <returns>An <see cref="IServiceCollection"/> instance with the application services registered.</returns>
        public static IServiceCollection AddAppServices(this IServiceCollection collection)
        {
            collection.AddTransient<IRestService, RestService>();
            // When the variable is unset the client falls back to "live"; only the exact value
            // "development", in any letter case, selects the development settings.
            var environment = System.Environment.GetEnvironmentVariable(EnvironmentVariables.ENVIRONMENT) ?? "live";
            // This single flag drives both the crypto keys and every logon server setting below,
            // so development and live settings are never mixed.
            var testEnvironment = environment.Equals("development", StringComparison.InvariantCultureIgnoreCase);
            if (testEnvironment)
            {
                // Each branch registers the crypto service exactly once with its own key and IV,
                // so the two environments never share a key pair.
                collection.AddCryptoService(options =>
                {
                    options.AesKey = "UDAQUr3rXpWy2zrdkL3RBlfRpSOxyxRqIU464FrJbuc=";
                    options.AesIv = "aqZI5p2UiOdUT2rrbHLoDg==";
                });
            }
            else
            {
                collection.AddCryptoService(options =>
                {
                    options.AesKey = "<AES_KEY_LIVE>";
                    options.AesIv = "<AES_IV_LIVE>";
                });
            }
            // The bridge is a singleton, so every consumer sees the same logon state for the
            // lifetime of the provider.
            collection.AddSingleton<ILogonBridge, LogonBridge>();
            collection.AddLogonService(options =>
            {
                // Development talks to a local server on port 5002 without TLS; live uses port 443
                // with TLS. Changing one of the three values alone leaves host, port and SSL out
                // of step.
                options.ServerAdress = (testEnvironment) ? "localhost" : "logon.service.example";
                options.ServerApiPath = "/api";
                options.ServerHubPath = "/hubs";
                options.ServerPort = (testEnvironment) ? 5002 : 443;
                options.ServerSsl = (!testEnvironment);
                // Server messages are requested in German.
                options.Language = "de-DE";
                // Development geocodes with the realm of the local stand-in server.
                options.GeocodingApiUri = (testEnvironment) ? "http://localhost:5003/api" : "https://api.server.example:1120/api";
                // Development asks the local stand-in for the update file.
                options.UpdateVersionInformationUri = (testEnvironment) ? "http://localhost:5002/client/uvi.json" : "https://updates.vendor-host.example/client/uvi.json";
            });
            collection.AddTransient<IRealmBridge, RealmBridge>();
            // Scoped services resolved from the root provider behave as one shared instance,
            // unless the caller creates a scope.
            collection.AddScoped<RealmService>();
            collection.AddScoped<SuggestionService>();
            collection.AddScoped<IGeoService, GeoService>();
            collection.AddSingleton<SoundService>();
            return collection;
        }

        /// <summary>
        /// Adds the logon service and its configuration options to the specified service collection.
        /// </summary>
        /// <remarks>
        /// This method registers the logon service as a singleton and configures its options using the
        /// provided delegate. After calling this method, you can resolve the logon service from the service provider
        /// to perform logon operations.
        /// </remarks>
        /// <param name="collection">The <see cref="IServiceCollection"/> to which the logon service will be added.</param>
        /// <param name="options">A delegate that configures the logon service using a <see cref="LogonOptions"/> instance.</param>
        /// <returns>The same <see cref="IServiceCollection"/> instance, enabling further chaining of method calls.</returns>
        public static IServiceCollection AddLogonService(this IServiceCollection collection, Action<LogonOptions> options)
        {
            // Both arguments are checked before anything is registered, so a null never leaves a
            // half-configured collection.
            collection = collection ?? throw new ArgumentNullException(nameof(collection));
            options = options ?? throw new ArgumentNullException(nameof(options));
            // The options are bound through the options system, so LogonService reads them when it
            // is first resolved, not at this call.
            collection.Configure(options);
            // LogonService is a singleton, so the options are read once and later changes to them
            // are not picked up.
            return collection.AddSingleton<LogonService>();
        }

        /// <summary>
        /// Registers all view model services used in the SIM Dispatcher application with the specified dependency
        /// injection container.
        /// </summary>
        /// <remarks>This method configures transient and singleton lifetimes for various view model types
        /// to ensure that each component receives appropriate state management within the application. Call this method
        /// during application startup to ensure all required view models are available for resolution. This enables
        /// consistent dependency injection and simplifies view model management across the SIM Dispatcher
        /// application.</remarks>
        /// <param name="collection">The service collection to which the view model services will be added.</param>
        /// <returns>The same instance of the service collection with the registered SIM Dispatcher view model services.</returns>
        public static IServiceCollection AddViewModels(this IServiceCollection collection)
        {
            collection.AddTransient<TestViewModel>();
            collection.AddTransient<AdminViewModel>();
            collection.AddTransient<MassImportViewModel>();
            collection.AddTransient<BackendViewModel>();
            collection.AddTransient<ToastViewModel>();
            collection.AddTransient<ReportUserViewModel>();
            collection.AddTransient<UserRenameViewModel>();
            // Singleton view models keep their state across every window that resolves them;
            // transient ones start fresh on each resolve.
            collection.AddSingleton<CommandcentersViewModel>();
            collection.AddTransient<CommandcenterViewModel>();
            // The launcher, login, sessions, settings and EULA models are shared, so their state
            // survives the reopening of a screen.
            collection.AddSingleton<LauncherViewModel>();
            collection.AddSingleton<LoginViewModel>();
            collection.AddSingleton<SessionsViewModel>();
            collection.AddSingleton<CreateSessionViewModel>();
            collection.AddSingleton<SettingsViewModel>();
            collection.AddSingleton<EulaViewModel>();
            collection.AddTransient<DebugViewModel>();
            collection.AddTransient<OverviewViewModel>();
            collection.AddTransient<DispolistViewModel>();
            collection.AddTransient<MapViewModel>();
            collection.AddTransient<NotificationsViewModel>();
            collection.AddTransient<OperationViewModel>();
            collection.AddTransient<PhoneViewModel>();
            collection.AddTransient<RadioViewModel>();
            collection.AddTransient<RessourcesViewModel>();
            collection.AddTransient<StatusViewModel>();
            collection.AddTransient<OperationSelectionViewModel>();
            return collection;
        }

        /// <summary>
        /// Registers the main application views and their services with the specified dependency injection container.
        /// </summary>
        /// <remarks>This method configures the service collection to provide singleton instances of
        /// <c>SessionsView</c> and <c>LoginView</c>, as well as transient instances of <c>CommandcentersView</c>,
        /// <c>CreateSessionView</c>, and <c>SettingsView</c>. Registering additional services is not affected. Call this
        /// method during application startup to ensure all required view services are available for dependency
        /// injection.</remarks>
        /// <param name="collection">The service collection to which the application view services will be added.</param>
        /// <returns>The same instance of the service collection, allowing for method chaining.</returns>
        public static IServiceCollection AddViews(this IServiceCollection collection)
        {
            // SessionsView and LoginView are singletons and are reused; a WPF element can sit in
            // only one visual tree at a time.
            collection.AddSingleton<SessionsView>();
            collection.AddSingleton<LoginView>();
            collection.AddTransient<CommandcentersView>();
            collection.AddTransient<CreateSessionView>();
            collection.AddTransient<SettingsView>();
            return collection;
        }

        /// <summary>
        /// Registers all window types of the SIM Dispatcher application with the specified dependency injection
        /// container.
        /// </summary>
        /// <remarks>This method adds singleton and transient service registrations for each window type
        /// used in the SIM Dispatcher application. It is intended to be called during application startup to ensure
        /// that all necessary windows are available through dependency injection.</remarks>
        /// <param name="collection">The service collection to which the application windows will be added.</param>
        /// <returns>The same application service collection with the registered window services.</returns>
        public static IServiceCollection AddWindows(this IServiceCollection collection)
        {
            collection.AddTransient<TestWindow>();

            collection.AddTransient<AdminWindow>();
            collection.AddTransient<MassImportWindow>();
            collection.AddTransient<BackendWindow>();

            collection.AddTransient<ToastWindow>();
            collection.AddTransient<ReportUserWindow>();

            collection.AddTransient<UserRenameWindow>();
            collection.AddTransient<CommandcenterWindow>();
            // LauncherWindow and EulaWindow are singletons; a closed WPF window cannot be shown
            // again, so these instances must be hidden rather than closed.
            collection.AddSingleton<LauncherWindow>();
            collection.AddSingleton<EulaWindow>();

            collection.AddTransient<DebugWindow>();
            collection.AddTransient<OverviewWindow>();
            collection.AddTransient<DispolistWindow>();
            collection.AddTransient<MapWindow>();
            collection.AddTransient<NotificationsWindow>();
            collection.AddTransient<OperationWindow>();
            collection.AddTransient<PhoneWindow>();
            collection.AddTransient<RadioWindow>();
            collection.AddTransient<RessourcesWindow>();
            collection.AddTransient<StatusWindow>();
            collection.AddTransient<OperationSelectionWindow>();
            return collection;
        }
    }
}
