using System;
using com.SIMDispatcher.Client.Wpf.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace com.SIMDispatcher.Client.Wpf.Factorys;

/// <summary>
/// Service Provider Factory
/// </summary>
internal static class ServiceProviderFactory
{
    /// <summary>
    /// Returns Service Provider
    /// </summary>
    internal static IServiceProvider ServiceProvider { get; } = new ServiceCollection()
            .AddAppServices()
            .AddViewModels()
            .AddViews()
            .AddWindows()
            .BuildServiceProvider();
}
